/*
 * On Start, loads a nend interstitial with AnNendIds through the plugin singleton, and Show
 * displays it through the same singleton.
 */
using UnityEngine;

public class NendInterstitial : MonoBehaviour  {

    public NendAdIds iOSNendIds;
    public NendAdIds AnNendIds;

	// Use this for initialization
    void Start () {
        NendAdIds ids = AnNendIds;
        NendUnityPlugin.AD.NendAdInterstitial.Instance.Load(ids.API_KEY, ids.SPOT_ID);
    }

    // インタースティシャル広告の表示
    public void Show(){
        NendUnityPlugin.AD.NendAdInterstitial.Instance.Show();
    }
}

/// <summary>
/// Filled in the Inspector; both values are passed to Load.
/// </summary>
[System.Serializable]
public class NendAdIds{
    public string API_KEY;
    public string SPOT_ID;
}
