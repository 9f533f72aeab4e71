/*
 * Tracks water quality as a straight fall from 100% to 0% over the seven days since the last water
 * change, whose date is saved in PlayerPrefs. Every ten seconds, unless the app is waiting, dead
 * or resetting, it refreshes the percentage label, adds or removes sit objects to match, and sets
 * the DIE state at 0%. A water change runs a fade coroutine that restamps the date while the
 * screen is black and then sets WATER_CHANGE_END. Other code can ask whether the water is above
 * 0%, and how many seconds remain until the half mark and the near-death mark.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;


public class WaterManager : MonoBehaviour {

	public GameObject bg;
	public Text waterText;
	public GameObject sitPrefab;

	private AppManager appManager;
	private float updateIntervalCount;
	private string lastWaterChangeDateSaveKey = "lastWaterChangeDate";
	private float UPDATE_INTERVAL_SEC = 10;

	private List<GameObject> sitList = new List<GameObject> ();

	void Start () {
		appManager = FindObjectOfType<AppManager> ();
	}

	void Update () {
		updateIntervalCount += Time.deltaTime;
		if(updateIntervalCount > UPDATE_INTERVAL_SEC){
			// In these states the counter is not reset, so this check repeats every frame until
			// the state changes.
			if(appManager.state == AppManager.STATE.CANT_UPDATE_WAITING || appManager.state == AppManager.STATE.DIE || appManager.state == AppManager.STATE.RESET){
				return;
			}
			updateIntervalCount = 0;
			_updateWaterColor();
		}
	}

	public bool isAlive(){
		return _getWaterQuality () > 0;
	}

	public void updateWaterColor(){
		_updateWaterColor ();
	}
	private void _updateWaterColor(){
		int waterQuality = _getWaterQuality ();
		waterText.text = waterQuality.ToString()+"%";
		// One object per 10 points lost, by integer division: 73% gives 2, 50% gives 5 and 0%
		// gives 10.
		int sitNum = (100 - waterQuality) / 10;
		if (sitNum > sitList.Count) {
			for (int i = 0, addNum = sitNum - sitList.Count; i < addNum; i++) {
				Vector2 position = new Vector2(UnityEngine.Random.Range(-3f, 3f), UnityEngine.Random.Range(-4f, 2f));
				GameObject obj = Instantiate( sitPrefab, position, transform.rotation);
				obj.transform.eulerAngles += new Vector3(0, 0, UnityEngine.Random.Range(-180f, 180f));
				obj.transform.localScale += new Vector3(UnityEngine.Random.Range(-0.25f, 0.25f),UnityEngine.Random.Range(-0.25f, 0.25f));
				sitList.Add(obj);
			}
		} else if (sitList.Count > sitNum) {
			// The oldest objects, at the front of the list, are destroyed first.
			while (sitList.Count > 0 && sitList.Count > sitNum ) {
				Destroy(sitList[0].gameObject);
				sitList.RemoveAt(0);
			}
		}

		if (waterQuality <= 0) {
			appManager.state = AppManager.STATE.DIE;
		}
	}
    
	public void changeWater(){
		StartCoroutine ("_execChangeWater");
	}
	/// <summary>
	/// Performs the same restamp and refresh as a water change, but at once, without the sound, the
	/// fade or the state change.
	/// </summary>
	public void SetWaterClean(){
		_updateLastWaterChangeDateString ();
		_updateWaterColor();
	}
	private IEnumerator _execChangeWater(){
		AudioManager.Instance.PlaySe ("shine3", 1.0f);
		CameraFade cameraFade = FindObjectOfType<CameraFade>();
		cameraFade.StartFade (Color.black, 0.5f);
        yield return new WaitForSeconds (0.5f);
		// The date is restamped while the screen is black, so the label and objects jump to 100%
		// out of view.
		_updateLastWaterChangeDateString ();
        _updateWaterColor ();
        Color fadeColor = new Color (0.9f, 1f, 1f, 1f);
        cameraFade.StartFade (fadeColor, 0.5f);
		yield return new WaitForSeconds (0.4f);
		cameraFade.StartFade (Color.clear, 2.0f);
		// The state changes one second into the two-second clear fade.
		yield return new WaitForSeconds (1f);
        appManager.state = AppManager.STATE.WATER_CHANGE_END;
	}

	private void _updateLastWaterChangeDateString(){
		var now = DateTime.Now;
		PlayerPrefs.SetString (lastWaterChangeDateSaveKey, now.ToBinary().ToString());
	}
	private double _getPassedSecFromLastWaterChangeDate(){
		var now = DateTime.Now;
		string lastSaveDateString = _getLastWaterChangeDateString ();
		var lastSaveDate = DateTime.FromBinary (Convert.ToInt64 (lastSaveDateString));
		TimeSpan subtract = now - lastSaveDate;
		return subtract.TotalSeconds;
	}
	private string _getLastWaterChangeDateString(){
		string lastSaveDateString = PlayerPrefs.GetString (lastWaterChangeDateSaveKey);
		if (string.IsNullOrEmpty (lastSaveDateString)) {
			// With no saved date, the current time is stored first, so a new save starts at 100%.
			_updateLastWaterChangeDateString ();
			return _getLastWaterChangeDateString ();
		}
		return lastSaveDateString;
	}
	private int _getWaterQuality(){
		double passedSec = _getPassedSecFromLastWaterChangeDate ();
		// A wait of 3.5 days is 302400 of 604800 seconds, giving 100 - 50 = 50; the cast
		// truncates, and past seven days the result is held at 0.
		int qua = 100 - (int)(passedSec/ _getDeathWaterQualitySeconds() * 100);
		qua = Mathf.Max (qua, 0);
		return qua;
	}
	private double _getDeathWaterQualitySeconds(){
		double sec = 7 * 86400;
		return sec;
	}
	
	public double getHalfWaterQualitySeconds(){
		double halfSec = _getDeathWaterQualitySeconds () * 0.5;
		// Seconds left until quality reaches 50%; the value is negative once that point has
		// passed.
		double resultSec = halfSec - _getPassedSecFromLastWaterChangeDate ();
		return resultSec;
	}
	public double getNearDeathWaterQualitySeconds(){
		// 85% of seven days is 514080 seconds, the point where quality has fallen to 15%.
		double nearDeathSec = _getDeathWaterQualitySeconds () * 0.85;
		double resultSec = nearDeathSec - _getPassedSecFromLastWaterChangeDate ();
		return resultSec;
	}
	
	
	public void reset(){
		// Only the date is restamped; the label and objects catch up on the next refresh.
		_updateLastWaterChangeDateString ();
	}
}
