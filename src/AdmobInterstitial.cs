/*
 * Loads a Google Mobile Ads interstitial on Start with anAdId and keeps one pending. After each
 * close the ad is destroyed and a new one is requested with its own close handler. Show does
 * nothing until the current ad has loaded.
 */
using UnityEngine;


public class AdmobInterstitial : MonoBehaviour {
    public string iOSAdId;
    public string anAdId;

    private string adId;
    private GoogleMobileAds.Api.InterstitialAd interstitial;

	// Use this for initialization
	void Start () {
        adId = anAdId;

        RequestInterstitial ();
	}

    public void Show(){
        if (interstitial.IsLoaded()) {
            interstitial.Show();
        }
    }

    private void RequestInterstitial (){
        interstitial = new GoogleMobileAds.Api.InterstitialAd(adId);
        var request = new GoogleMobileAds.Api.AdRequest.Builder();
		if (Define.DEBUG_MODE) {
			request.AddTestDevice ("SIMULATOR");
		}
        interstitial.LoadAd(request.Build());
        interstitial.OnAdClosed += this.HandleAdClosed;
    }

    /// <summary>
    /// The closed ad is replaced, so the next Show uses a newly requested ad.
    /// </summary>
    void HandleAdClosed(object sender, System.EventArgs e){
        interstitial.Destroy();
        RequestInterstitial();
    }
}
