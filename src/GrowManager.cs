/*
 * Derives the pet's size from the seconds elapsed since the first save date. It applies that size
 * as the player's transform scale, as the size label in grams and as the visibility of the pool
 * change button. Update refreshes this every half second unless the app is waiting, and each
 * refresh also stamps the last save date through TimeManager. Pool level, stored in PlayerPrefs,
 * divides the displayed scale; raising it runs a fade coroutine that returns the app to NORMAL
 * state. Start must run first, because it caches TimeManager, AppManager and the language flag
 * that the other methods read.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class GrowManager : MonoBehaviour {

	public GameObject player;
	public Text dayText;
	public Text sizeText;
	public Button poolChangeButton;

	private float updateIntervalCount;
	private AppManager appManager;
	private TimeManager timeManager;
	private bool isLangJa;
	private float DEFAULT_SIZE = 1.8f;
	private float POOL_CHANGE_COND_SIZE = 10.0f;
	private float UPDATE_INTERVAL_SEC = 0.5f;
	private string poolLvSaveStringKey = "poolLv";

	void Start () {
		timeManager = FindObjectOfType<TimeManager> ();
		appManager = FindObjectOfType<AppManager> ();
		isLangJa = appManager.isLangJa;
	}

	void Update () {
		updateIntervalCount += Time.deltaTime;
		// In CANT_UPDATE_WAITING the counter is not reset, so this check repeats every frame until
		// the state changes.
		if(updateIntervalCount > UPDATE_INTERVAL_SEC){
			if(appManager.state == AppManager.STATE.CANT_UPDATE_WAITING){
				return;
			}
			updateIntervalCount = 0;
			_updatePlayerSize();
		}
	}
		
	// 起動時に、最終起動日から経過した時間分をサイズに反映する
	public void updatePlayerSizeAndDispDialog(){
		// The gained size is measured from the previous save date before updateLastSaveDateString
		// moves it; stamping first would report almost nothing gained. The dialog callback does
		// nothing.
		double passedSecFromLastBoot = _getPlayerSizeDiffFromLastBoot();
		string diffSizeText = _getSizeText(passedSecFromLastBoot);
		string playerName = FindObjectOfType<Player>().GetPlayerName();

		string message,submit;
		submit = (!isLangJa)?"Increased!":playerName+"が成長しました！";
		message = (!isLangJa)?playerName+" became bigger by "+diffSizeText+"!":"見ていなかった間に\n"+diffSizeText+"\n大きくなりました！";
		DialogManager.Instance.SetLabel(Define.NORMAL_DIALOG_SELECT_TEXT_1,Define.NORMAL_DIALOG_SELECT_TEXT_2,Define.NORMAL_DIALOG_SELECT_TEXT_3);
		DialogManager.Instance.ShowSubmitDialog(submit, message, result => {
		});
		Debug.Log(message);
		
		timeManager.updateLastSaveDateString();
		_updatePlayerSize();
	}
	public void updatePlayerSizeOnly(){
		_updatePlayerSize();
	}
	private void _updatePlayerSize(){
		var size = _getCurrentPlayerSize();
		float scale = _getPlayerScale(size);
		float scaleX = scale;
		// A flipped player keeps a negative X scale, so resizing does not undo the facing that
		// Player set.
		if(player.GetComponent<Player>().isFlip){
			scaleX = scaleX*-1;
		}
		player.transform.localScale = new Vector3(scaleX, scale, scale);
		string currentSizeText = _getSizeText(size);
		sizeText.text = currentSizeText;
		// The button appears once the pool-divided scale reaches 10, which at pool level 0 takes
		// 365 days.
		poolChangeButton.gameObject.SetActive(scale >= POOL_CHANGE_COND_SIZE);

		timeManager.updateLastSaveDateString();
	}

	public void updateDayText(){
		dayText.text = (!isLangJa)?"Day "+_getDay():_getDay()+"日目";
	}
	private int _getDay(){
		var passedSec = timeManager.getPassedSecFromFirstSaveDate();
		// Whole days elapsed plus one, so seconds 0 to 86399 are day 1 and second 86400 starts day
		// 2.
		int day = (int)(passedSec / 86400)+1;
		return day;
	}
	public int getDay(){
		return _getDay();
	}


	private double _getCurrentPlayerSize(){
		var passedSec = timeManager.getPassedSecFromFirstSaveDate();
		double size = _getSizeFromSec(passedSec)+DEFAULT_SIZE;
		return size;
	}
	private float _getPlayerScale(double size){
		// Each pool level divides the scale: size 12 shows as 12 at level 0 and as 6 at level 1.
		return (float)(size/(_getPoolLv()+1));
	}
	private double _getPlayerSizeDiffFromLastBoot(){
		var passedSec = timeManager.getPassedSecFromLastSaveDate();
		Debug.Log("前回から"+passedSec+"秒経過");
		double size = _getSizeFromSec(passedSec);
		return size;
	}
	private double _getSizeFromSec(double sec){
		// 一年で目標サイズ１００％になる
		double size = (sec/86400)*((POOL_CHANGE_COND_SIZE-DEFAULT_SIZE)/365);
		return size;
	}


	public string getCurrentSizeText(){
		double size = _getCurrentPlayerSize();
		return _getSizeText(size);
	}
	private string _getSizeText(double size){
		string text;
		// Each size unit is 250 grams, shown to four decimals, so the base size 1.8 becomes
		// 450.0000 with the gram suffix.
		double gram = size * 250;
		text = gram.ToString("N4")+"グラム";
		return text;
	}

	private int _getPoolLv(){
		return PlayerPrefs.GetInt (poolLvSaveStringKey, 0);
	}
	private void _resetPoolLv(){
		PlayerPrefs.SetInt (poolLvSaveStringKey, 0);
	}
	public void incrementPoolLv(){
		StartCoroutine ("_execIncrementPoolLv");
	}
	private IEnumerator _execIncrementPoolLv(){
		FindObjectOfType<CameraFade>().StartFade (Color.black, 0.5f);
		yield return new WaitForSeconds (0.5f);
		// The level is raised while the screen is fully black, then the view fades through a pale
		// tint back to clear before the state returns to NORMAL.
		PlayerPrefs.SetInt (poolLvSaveStringKey, _getPoolLv()+1);
		Color fadeColor = new Color (0.9f, 1f, 1f, 1f);
		FindObjectOfType<CameraFade>().StartFade (fadeColor, 0.5f);
		yield return new WaitForSeconds (0.4f);
		FindObjectOfType<CameraFade>().StartFade (Color.clear, 2.0f);
		yield return new WaitForSeconds (2.0f);
		appManager.state = AppManager.STATE.NORMAL;
	}
	
	/// <summary>
	/// Only the time data and the pool level are cleared; the displayed size changes on the next
	/// refresh.
	/// </summary>
	public void reset(){
		timeManager.reset ();
		_resetPoolLv();
	}
}
