/*
 * Holds app-wide settings as static fields: ids, server URLs, store links and UI texts chosen
 * between Japanese and English by the system language. Static initializers run in textual order,
 * so each composed value can only use fields declared above it; reordering would read null.
 */
using UnityEngine;

public class Define : MonoBehaviour {

    public static bool DEBUG_MODE = false;
    public static string BUNDLE_VERSION = "1.2";
    public static string APP_ID = "rabbit";

    public static string IOS_STORE_ID = "IOS_STORE_ID_PLACEHOLDER";

    /// <summary>
    /// Language-dependent values are computed once, when the class is first used, so a language
    /// change while the app runs doesn't update them.
    /// </summary>
    public static string DEFAULT_PLAYER_NAME = Application.systemLanguage != SystemLanguage.Japanese ? "Rabbit" : "ウサギ";
    public static string APP_TITLE = Application.systemLanguage != SystemLanguage.Japanese ? "Rabbit" : "癒しのウサギ育成";


    public static string UNITYADS_ID = "";

    public static string IMOBILE_DIALOG_PARTNER_ID = "IMOBILE_PARTNER_ID_PLACEHOLDER";
	public static string IMOBILE_DIALOG_MEDIA_ID = "IMOBILE_MEDIA_ID_PLACEHOLDER";
    public static string IMOBILE_DIALOG_SPOT_ID = "IMOBILE_SPOT_ID_PLACEHOLDER";

    public static string OS_NAME = "android";

    public static string SERVER_NOTICE_ROOT_URL = "http://appnotice.example/";
    /// <summary>
    /// Shared query string that each server URL appends after its path. For example, the data
    /// transfer add URL ends in "dataTransfer_add?appid=rabbit&amp;osname=android&amp;version=1.2",
    /// and DataTransferManager then adds further "&amp;" parameters.
    /// </summary>
    public static string DEFAULT_SERVER_PARAM = "?appid=" + APP_ID + "&osname=" + OS_NAME + "&version=" + BUNDLE_VERSION;

    /// <summary>
    /// The notice URL has no path and puts the query string straight after the root.
    /// </summary>
    public static string SERVER_NOTICE_URL = SERVER_NOTICE_ROOT_URL + DEFAULT_SERVER_PARAM;
    public static string SERVER_ADTYPE_URL = SERVER_NOTICE_ROOT_URL + "adType_index" + DEFAULT_SERVER_PARAM;

    public static string DATA_TRANSFER_GET_URL = SERVER_NOTICE_ROOT_URL + "dataTransfer_get" + DEFAULT_SERVER_PARAM;
    public static string DATA_TRANSFER_ADD_URL = SERVER_NOTICE_ROOT_URL + "dataTransfer_add" + DEFAULT_SERVER_PARAM;

    public static string OTHER_APPS_URL = SERVER_NOTICE_ROOT_URL + "redirect_otherapps" + DEFAULT_SERVER_PARAM;


    /// <summary>
    /// The Japanese branch adds "/jp" to the store path; both end with the store id.
    /// </summary>
    public static string IOS_STORE_URL = Application.systemLanguage != SystemLanguage.Japanese ? "https://itunes.apple.com/app/id" + IOS_STORE_ID : "https://itunes.apple.com/jp/app/id" + IOS_STORE_ID;
    public static string AN_STORE_URL = "https://play.google.com/store/apps/details?id=com.example.petapp." + APP_ID;

    /// <summary>
    /// "[p1]" is left in the text as a marker; nothing here replaces it.
    /// </summary>
    public static string SHARE_TEXT = Application.systemLanguage != SystemLanguage.Japanese ? "See my [p1]" : "うちの[p1]がここまで大きくなりました。";
    /// <summary>
    /// Joins both store links on separate lines; both must be initialized above this line.
    /// </summary>
    public static string SHARE_URL_TEXT = "[iPhone] " + IOS_STORE_URL + "\n[Android] " + AN_STORE_URL;

    public static string REVIEW_DIALOG_TITLE = Application.systemLanguage != SystemLanguage.Japanese ? "Thank you for playing!" : "遊んでくれてありがとうございます！";
    public static string REVIEW_DIALOG_BODY = Application.systemLanguage != SystemLanguage.Japanese ? "If you enjoy playing this app, would you mind taking a moment to rate it?\n\n It won't take more than a minute." : "もしこのアプリを気に入ったら、レビューを書いて応援していただけませんか？\n1分で終わります！";
    public static string REVIEW_DIALOG_SELECT_TEXT_1 = Application.systemLanguage != SystemLanguage.Japanese ? "Rate It Now" : "応援する";
    public static string REVIEW_DIALOG_SELECT_TEXT_2 = Application.systemLanguage != SystemLanguage.Japanese ? "No thanks" : "断る";
    public static string REVIEW_DIALOG_SELECT_TEXT_3 = Application.systemLanguage != SystemLanguage.Japanese ? "Close" : "閉じる";

    public static string NORMAL_DIALOG_SELECT_TEXT_1 = Application.systemLanguage != SystemLanguage.Japanese ? "OK" : "OK";
    public static string NORMAL_DIALOG_SELECT_TEXT_2 = Application.systemLanguage != SystemLanguage.Japanese ? "Cancel" : "キャンセル";
    public static string NORMAL_DIALOG_SELECT_TEXT_3 = Application.systemLanguage != SystemLanguage.Japanese ? "Close" : "閉じる";

    public static string NOTICE_DIALOG_SELECT_TEXT_1 = Application.systemLanguage != SystemLanguage.Japanese ? "OK" : "OK";
    public static string NOTICE_DIALOG_SELECT_TEXT_2 = Application.systemLanguage != SystemLanguage.Japanese ? "No thanks" : "キャンセル";

}
