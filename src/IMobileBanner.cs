/*
 * On Start, registers an IMobileSdkAdsUnityPlugin inline spot from AnIMobileAdIds and shows it as
 * a centered banner at the bottom. The register, start and show calls run in that order on the
 * same spotId.
 */
using UnityEngine;

public class IMobileBanner : MonoBehaviour {
    public IMobileAdIds iOSIMobileAdIds;
    public IMobileAdIds AnIMobileAdIds;
    
    private IMobileAdIds ids = new IMobileAdIds();
    void Start () {
        bool isHigh = false;
        ids = AnIMobileAdIds;
        IMobileSdkAdsUnityPlugin.registerInline(ids.partnerId, ids.mediaId, ids.spotId);
        IMobileSdkAdsUnityPlugin.start(ids.spotId);
        IMobileSdkAdsUnityPlugin.show(ids.spotId,
                                      IMobileSdkAdsUnityPlugin.AdType.BANNER,
                                      IMobileSdkAdsUnityPlugin.AdAlignPosition.CENTER,
                                      IMobileSdkAdsUnityPlugin.AdValignPosition.BOTTOM,
                                      isHigh);
    }
    /// <summary>
    /// Matches only these exact pixel sizes; a swapped pair such as 1136 by 640 returns false.
    /// </summary>
    private bool IsMajorIPhoneDevice(){
        if(Screen.width == 640 && Screen.height == 1136){
            return true;
        }
        if(Screen.width == 750 && Screen.height == 1334){
            return true;
        }
        if(Screen.width == 1080 && Screen.height == 1920){
            return true;
        }
        return false;
    }
}
