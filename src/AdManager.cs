/*
 * Chooses which ad network serves banners, interstitials, native ads and dialog ads from a JSON
 * setting fetched at startup, then builds the matching ad objects. Start runs the GetJson
 * coroutine, and the banner, interstitial and native-ad setup only runs inside its callback, after
 * the AdTypeData is stored. A ShowInst before then finds no interstitial component and shows
 * nothing. An unknown or null type string falls back to the nend prefabs, while dialog ads are
 * switched off only by an empty string.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Field names are read as JSON keys by LitJson; a key that is not present leaves the field null,
/// which the switches below treat as their default case.
/// </summary>
[System.Serializable]
public class AdTypeData {
	public string banner_type;
	public string inst_type;
	public string nativead_type;
	public string dialogad_type;

	public override string ToString() {
		return "banner_type:" + banner_type + " inst_type:" + inst_type + " nativead_type:" + nativead_type + " dialogad_type:" + dialogad_type;
	}
}

public class AdManager : MonoBehaviour {

    public GameObject nendBannerPrefab;
    public GameObject nendInstPrefab;
    public GameObject imobileBannerPrefab;
    public GameObject imobileInstPrefab;
    public GameObject admobBannerPrefab;
    public GameObject admobInstPrefab;
    /// <summary>
    /// Scene objects for native ads; they stay only when nativead_type is "imobile", otherwise
    /// SetNativeAd hides them and empties the list.
    /// </summary>
    public List<GameObject> nativeAdObjList = new List<GameObject>();

    /// <summary>
    /// Counts ShowInst calls since the last shown interstitial; it is reset only when the delayed
    /// show actually runs.
    /// </summary>
    private int interstitialShowCount = 0;
    /// <summary>
    /// InitInst sets only the one of these three that matches inst_type; the other two stay null,
    /// which ShowInst checks before calling Show.
    /// </summary>
    private NendInterstitial nendInst;
    private IMobileInterstitial imobileInst;
    private AdmobInterstitial admobInst;

	private AdTypeData adTypeData = new AdTypeData();

	// Use this for initialization
	void Start () {
		Debug.Log("CheckAdTypeData");
		StartCoroutine (GetJson (delegate(AdTypeData _adTypeData) {
			adTypeData = _adTypeData;
			Debug.Log(adTypeData.ToString());
			InitBanner();
			InitInst();
			SetNativeAd();
		} ));
	}

	/// <summary>
	/// Creates exactly one banner; any banner_type other than "imobile" or "admob", including null
	/// from a failed fetch, gets the nend banner.
	/// </summary>
	private void InitBanner(){
		Debug.Log("InitBanner:" + adTypeData.inst_type);
		switch (adTypeData.banner_type) {
		case "imobile":
			Instantiate(imobileBannerPrefab);
			break;
		case "admob":
			Instantiate(admobBannerPrefab);
			break;
		default:
			Instantiate(nendBannerPrefab);
			break;
		}
	}

	private void InitInst(){
		Debug.Log("InitInst:" + adTypeData.inst_type);
		switch (adTypeData.inst_type) {
		case "imobile":
			var imobileInstObj = Instantiate(imobileInstPrefab);
			imobileInst = imobileInstObj.GetComponent<IMobileInterstitial>();
			break;
		case "admob":
			var admobInstObj = Instantiate(admobInstPrefab);
			admobInst = admobInstObj.GetComponent<AdmobInterstitial>();
			break;
		default:
			var nendInstObj = Instantiate(nendInstPrefab);
			nendInst = nendInstObj.GetComponent<NendInterstitial>();
			break;
		}
	}

	/// <summary>
	/// For every type except "imobile", each native ad object is deactivated and then dropped from
	/// the list.
	/// </summary>
	private void SetNativeAd(){
		switch (adTypeData.nativead_type) {
		case "imobile":
			break;
		default:
			foreach (var obj in nativeAdObjList) {
				obj.SetActive(false);
			}
			nativeAdObjList.Clear();
			break;
		}
	}

	/// <summary>
	/// per is a percent chance: Random.Range(0, 100) gives 0 to 99, so per 100 always passes and
	/// per 30 passes for draws 0 to 29. A null or unknown dialogad_type falls through to the
	/// full-screen ad, and only an empty string shows nothing.
	/// </summary>
	public void ShowDialogAd(int per=100){
		var random_num = Random.Range(0, 100);
		if(per > random_num){
			switch(adTypeData.dialogad_type){
			case "":
				break;
			case "imobile":
			default:
				// The spot is registered, started and shown in that order on every call.
				IMobileSdkAdsUnityPlugin.registerFullScreen(Define.IMOBILE_DIALOG_PARTNER_ID, Define.IMOBILE_DIALOG_MEDIA_ID, Define.IMOBILE_DIALOG_SPOT_ID);
				IMobileSdkAdsUnityPlugin.start(Define.IMOBILE_DIALOG_SPOT_ID);
				IMobileSdkAdsUnityPlugin.show(Define.IMOBILE_DIALOG_SPOT_ID);
				break;
			}
		}
	}

	// インステップ広告の表示
	public void ShowInst (int perCount = 1, float delay = 0.0f) {
		// With perCount 3 the third call shows an ad and the first two only count up; with the
		// default 1 every call shows. The reset happens inside the delayed callback, so calls made
		// during the delay keep adding to the count.
		interstitialShowCount++;
		if (interstitialShowCount >= perCount) {
			Debug.Log("ShowInst:" + adTypeData.inst_type);
			// inst_type is read only after delay seconds, when InstantTimer runs this callback.
			InstantTimer.Instance.Wait (delay, () => {
				//インタースティシャル広告の表示
				switch (adTypeData.inst_type) {
				case "imobile":
					if(imobileInst != null){
						imobileInst.Show();
					}
					break;
				case "admob":
					if(admobInst != null){
						admobInst.Show();
					}
					break;
				default:
					if(nendInst != null){
						nendInst.Show();
					}
					break;
				}
				interstitialShowCount = 0;
			});
		}
	}

	/// <summary>
	/// Yields until the request finishes, then hands the callback either the parsed data or a fresh
	/// AdTypeData whose null fields select each default network.
	/// </summary>
	private IEnumerator GetJson(System.Action<AdTypeData> callback) {
		WWW www = new WWW(Define.SERVER_ADTYPE_URL);
		yield return www;

		// An error, a body that is not JSON-shaped, an empty array, or JSON that does not read as
		// AdTypeData all give a default AdTypeData.
		if (www.error == null && IsJson(www.text) && www.text != "[]") {
			AdTypeData data;
			try {
				data = LitJson.JsonMapper.ToObject<AdTypeData>(www.text);
			} catch (System.Exception) {
				data = new AdTypeData();
			}
			callback(data);
		} else {
			Debug.Log(www.error);
			AdTypeData data = new AdTypeData();
			callback(data);
		}
	}

	/// <summary>
	/// Checks only the outer brackets after trimming, so "{x}" passes; the real parse and its
	/// failure case are in GetJson.
	/// </summary>
	private bool IsJson(string input){
		input = input.Trim();
		return input.StartsWith("{") && input.EndsWith("}")
			|| input.StartsWith("[") && input.EndsWith("]");
	}
}
