/*
 * Fetches a JSON array of notices from the configured server URL and shows the first one whose id
 * has not yet been answered. Each answered id is remembered in PlayerPrefs, so a notice keeps
 * appearing until one of its buttons is pressed, and the yes button opens its link. The caller's
 * callback receives true when a notice was shown and false otherwise, including when the download
 * or parsing fails.
 */
using UnityEngine;
using System;
using System.Collections;

using LitJson;


/// <summary>
/// The field names match the JSON keys that LitJson maps onto them.
/// </summary>
[Serializable] public class serverNoticeData {
	public string id;
	public string text;
	public string link_url;
	public string image_url;
}

public class ServerNotice:MonoBehaviour{
    private static ServerNotice _instance;

    /// <summary>
    /// Created on first access and kept across scene loads, so every caller shares one coroutine
    /// host.
    /// </summary>
    public static ServerNotice Instance {
        get {
            if (_instance == null) {
                _instance = new GameObject("ServerNotice").AddComponent<ServerNotice>();
                DontDestroyOnLoad(_instance.gameObject);
            }
            return _instance;
        }
    }
	public void CheckServerNotice(Action<bool> callback){
		Debug.Log("CheckServerNotice");
		StartCoroutine(GetJson((dataList) => {
			Debug.Log(dataList.ToString());
			foreach(serverNoticeData data in dataList){
				Debug.Log(data.text);
				// Notices without an id are skipped, and at most one notice is shown per check.
				if(data.id != null && !GetServerNoticeResult(data)){
					DispServerNotice(data);
					callback(true);
					return;
				}
			}
			callback(false);
		}));
	}
	private void DispServerNotice(serverNoticeData data){
		DialogManager.Instance.SetLabel(Define.NOTICE_DIALOG_SELECT_TEXT_1,Define.NOTICE_DIALOG_SELECT_TEXT_2,Define.NOTICE_DIALOG_SELECT_TEXT_2);
		DialogManager.Instance.ShowSelectDialog("★お知らせ★", data.text, result => {
			// The notice is marked answered whichever button is pressed, so it does not appear
			// again.
			SetServerNoticeResult(data);
			if(result){
				Application.OpenURL(data.link_url);
			}
		});
	}
	
	private bool GetServerNoticeResult(serverNoticeData data){
		int result = PlayerPrefs.GetInt(GetServerNoticeResultSaveKey(data), 0);
		return result == 1;
	}
	private void SetServerNoticeResult(serverNoticeData data){
		PlayerPrefs.SetInt(GetServerNoticeResultSaveKey(data), 1);
		PlayerPrefs.Save();
	}
	private string GetServerNoticeResultSaveKey(serverNoticeData data){
		// One flag is kept per notice id, so a new id is shown even if its text repeats an older
		// one.
		return "serverNoticeResult_"+data.id;
	}

	private IEnumerator GetJson(Action<serverNoticeData[]> callback) {
		WWW www = new WWW(Define.SERVER_NOTICE_URL);
		yield return www;
        // Network errors, non-JSON replies and JSON that is not a notice array all yield an empty
        // list, so the callback always runs.
        if (www.error == null && IsJson(www.text)){
			serverNoticeData[] dataList;
			try {
				dataList = JsonMapper.ToObject<serverNoticeData[]>(www.text);
			} catch (Exception) {
				dataList = new serverNoticeData[0];
			}
			callback(dataList);
		}else{
			Debug.Log(www.error);
			serverNoticeData[] emptyDataList = new serverNoticeData[0];
			callback(emptyDataList);
		}
	}
    private bool IsJson(string input)
    {
        // Only the first and last characters are checked, so malformed JSON is left to the
        // exception handler around the parser.
        input = input.Trim();
        return input.StartsWith("{") && input.EndsWith("}") //For object
            || input.StartsWith("[") && input.EndsWith("]"); //For array
    }
}
