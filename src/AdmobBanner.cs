/*
 * Creates a bottom Google Mobile Ads banner on Start using anAdId. It tracks whether the banner is
 * up, so HideBanner returns early when nothing is showing. The flag turns true when the ad loads
 * or ShowBanner runs, and false after a hide.
 */
using UnityEngine;


public class AdmobBanner : MonoBehaviour {
    public string iOSAdId;
    public string anAdId;

    private GoogleMobileAds.Api.BannerView bannerView;
    private bool isBannerShowing;
    private string adId = string.Empty;

	// Use this for initialization
	void Start () {
        adId = anAdId;

        CreateBanner ();
    }

    private void CreateBanner(){
        bannerView = new GoogleMobileAds.Api.BannerView(adId, GoogleMobileAds.Api.AdSize.Banner, GoogleMobileAds.Api.AdPosition.Bottom);
        var request = new GoogleMobileAds.Api.AdRequest.Builder();
		// In debug mode the request is marked for the simulator test device.
		if (Define.DEBUG_MODE) {
			request.AddTestDevice ("SIMULATOR");
		}
        bannerView.LoadAd(request.Build());
        bannerView.OnAdLoaded += this.AdShowed;
    }

    void AdShowed(object sender, System.EventArgs e)
    {
        isBannerShowing = true;
    }

    /// <summary>
    /// Shows and sets the flag at once, without waiting for a load event.
    /// </summary>
    public void ShowBanner() {
        bannerView.Show();
        isBannerShowing = true;
    }

    public void HideBanner() {
        if (!isBannerShowing) {
            return;
        }
        bannerView.Hide();
        isBannerShowing = false;
    }
}
