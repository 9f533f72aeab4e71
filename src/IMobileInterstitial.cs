/*
 * On Start, registers and starts a full-screen spot from AnIMobileAdIds, and Show displays that
 * same spot. Before Start runs, ids holds a fresh IMobileAdIds.
 */
using UnityEngine;

public class IMobileInterstitial : MonoBehaviour {
    public IMobileAdIds iOSIMobileAdIds;
    public IMobileAdIds AnIMobileAdIds;

    private IMobileAdIds ids = new IMobileAdIds();

    // Use this for initialization
    void Start () {
        ids = AnIMobileAdIds;
        IMobileSdkAdsUnityPlugin.registerFullScreen(ids.partnerId, ids.mediaId, ids.spotId);
        IMobileSdkAdsUnityPlugin.start(ids.spotId);
    }

    public void Show(){
        IMobileSdkAdsUnityPlugin.show(ids.spotId);
    }
}

/// <summary>
/// Filled in the Inspector; spotId is the key that register, start and show all share.
/// </summary>
[System.Serializable]
public class IMobileAdIds {
    public string partnerId;
    public string mediaId;
    public string spotId;
}
