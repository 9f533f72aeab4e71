/*
 * Stores the chosen BGM as an index in PlayerPrefs; an index equal to the count of bgmNameList
 * means off. With three names, ProgressCurrentBgmIndex cycles 0, 1, 2, 3, 0, and the label reads
 * 1, 2, 3, OFF. With one name it toggles between ON and OFF.
 */
using UnityEngine;
using System.Collections.Generic;

public class BgmManager : MonoBehaviour {
    private const string CURRENT_BGM_INDEX_SAVE_KEY = "CURRENT_BGM_INDEX_SAVE_KEY";
    public List<string> bgmNameList = new List<string>();

    public void PlayCurrentBgm(){
        var bgmIndex = GetCurrentBgmIndex();
        if(bgmNameList.Count > bgmIndex){
			AudioManager.Instance.PlayBgm(bgmNameList[bgmIndex]);
        } else {
			AudioManager.Instance.StopBgmImmediately();
		}
    }

    private int GetCurrentBgmIndex(){
        // The default 0 means a first launch plays the first track.
        return PlayerPrefs.GetInt(CURRENT_BGM_INDEX_SAVE_KEY,0);
    }

    public string GetCurrentBgmNoText(){
		var bgmIndex = GetCurrentBgmIndex();
		if(bgmNameList.Count > bgmIndex){
			if(bgmNameList.Count == 1){
				return "ON";
			} else {
				return (bgmIndex + 1).ToString();
			}
		} else {
			return "OFF";
		}
    }

	public void ProgressCurrentBgmIndex(){
		// From index 2 with three names this stores 3 (off); from 3 it gives 4, which is past the
		// count and wraps to 0.
		var bgmIndex = GetCurrentBgmIndex() + 1;
		if(bgmIndex > bgmNameList.Count){
			bgmIndex = 0;
		}
		PlayerPrefs.SetInt(CURRENT_BGM_INDEX_SAVE_KEY, bgmIndex);
	}
}
