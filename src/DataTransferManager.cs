/*
 * Saves and restores a player's name and first-save date through a web server. AddData asks for
 * confirmation, then sends the name, the date and a short user id kept locally as query
 * parameters, and shows the title and text the server returns. GetData sends a code, writes the
 * returned name and date into Player and TimeManager, then reloads the current scene. Both go
 * through GetJson, which passes its callback either the response body or an empty string on any
 * error or non-JSON reply.
 */
using UnityEngine;
using System.Collections;
using System;
using LitJson;

[Serializable]
public class DataTransferAddResult {
    public string title;
    public string text;
    public string code;
}

[Serializable]
public class DataTransferGetResult {
    public string date_text;
    public string name;
}


public class DataTransferManager : MonoBehaviour {

    private const string USER_ID_SAVE_KEY = "USER_ID_SAVE_KEY";

    public GameObject codeInputPanelPrefab = null;

    public void AddData() {
        bool isLangJa = (Application.systemLanguage == SystemLanguage.Japanese);
        string dialogMessage = !isLangJa ? "Do you want to save your current data and get save-code?" : "これは、機種変更等の前に一時的にデータを保存しておき、後から別の端末で復元するための機能です。\nデータを保存し、機種変更コードを発行しますか？";

        Dialog.ShowSelectDialog(dialogMessage, (bool dialogResult) => {

            if (dialogResult) {
                string url = Define.DATA_TRANSFER_ADD_URL;
                // The name is URL-escaped since it can hold spaces or Japanese text; the date and
                // user id are appended unchanged.
                url += "&name=" + WWW.EscapeURL(GameObject.FindObjectOfType<Player>().GetPlayerName());
                url += "&date_text=" + GameObject.FindObjectOfType<TimeManager>().getFirstSaveDateString();
                url += "&user_id=" + this.GetUserId();
                Debug.Log(url);
                StartCoroutine(this.GetJson(url, (string resultText) => {

                    // 送信できた場合
                    if (resultText != string.Empty) {


                        DataTransferAddResult resultData = JsonMapper.ToObject<DataTransferAddResult>(resultText);

                        Dialog.ShowNormalDialog(resultData.title, resultData.text);

                    } else {
                        Dialog.ShowTitleDialog(!isLangJa ? "An error has occured." : "エラーが発生しました");
                    }

                }));
                

            }


        });
        
    }

    /// <summary>
    /// Only opens the code entry panel; the request starts when that panel's OK calls GetData.
    /// </summary>
    public void StartGetData() {
        GameObject codeInputPanel = Instantiate(this.codeInputPanelPrefab);
        codeInputPanel.transform.SetParent(GameObject.Find("Canvas").transform, false);
        
    }
    
    public void GetData(string code) {

        bool isLangJa = (Application.systemLanguage == SystemLanguage.Japanese);
        
        string url = Define.DATA_TRANSFER_GET_URL;
        url += "&code=" + code;
        StartCoroutine(this.GetJson(url, (string resultText) => {

            // 送信できた場合
            if (resultText != string.Empty) {
                DataTransferGetResult resultData = JsonMapper.ToObject<DataTransferGetResult>(resultText);
                // Name and date are written before the scene reload below.
                GameObject.FindObjectOfType<Player>().SetPlayerName(resultData.name);
                GameObject.FindObjectOfType<TimeManager>().forceSetFirstSaveDate(resultData.date_text);
                
                DialogManager.Instance.SetLabel(Define.NORMAL_DIALOG_SELECT_TEXT_1, Define.NORMAL_DIALOG_SELECT_TEXT_2, Define.NORMAL_DIALOG_SELECT_TEXT_3);
                DialogManager.Instance.ShowSubmitDialog(!isLangJa ? "Your data was successfully restored." : "機種変更コードの入力に成功しました。データを復元します。", (bool dialogResult) => {

                    // Reloads the current scene whatever the dialog result.
                    Application.LoadLevel(Application.loadedLevelName);

                });
            } else {
                Dialog.ShowTitleDialog(!isLangJa ? "An error has occured." : "機種変更コードの入力に失敗しました。機種変更コードを再入力してください。");
                
            }

        }));


    }


    /// <summary>
    /// Coroutine that yields until the WWW request completes, then invokes the callback exactly
    /// once.
    /// </summary>
    IEnumerator GetJson(string url, Action<string> callback) {

        WWW www = new WWW(url);

        yield return www;

        // エラー無し かつ JSON形式チェック
        if (www.error == null && this.IsJson(www.text)) {

            callback(www.text);

        } else {
            Debug.Log(www.error);
            callback(string.Empty);

        }
    }


    /// <summary>
    /// Jsonかどうかをスペース空白を取り除いた状態でチェックする
    /// </summary>
    /// <param name="input"></param>
    /// <returns></returns>
    private bool IsJson(string input) {
        input = input.Trim();
        return (input.StartsWith("{") && input.EndsWith("}"))
            || (input.StartsWith("[") && input.EndsWith("]"));
    }


    /// <summary>
    /// ユーザーID取得 なければ生成
    /// </summary>
    private string GetUserId() {
        // Generated on first use and then stored, so later calls return the same id.
        string userId = PlayerPrefs.GetString(USER_ID_SAVE_KEY, string.Empty);

        if (userId == string.Empty) {
            // Format "N" gives 32 hex digits without hyphens and only the first 5 are kept, so
            // "3f2a9..." gives "3f2a9".
            userId = Guid.NewGuid().ToString("N").Substring(0, 5);
            PlayerPrefs.SetString(USER_ID_SAVE_KEY, userId);
        }
        return userId;
    }
}
