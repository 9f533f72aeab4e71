using UnityEngine;
using System;

/// <summary>
/// Keeps the first and last save dates in PlayerPrefs as DateTime.ToBinary text; a date read
/// before it was ever saved is saved as now.
/// </summary>
public class TimeManager : MonoBehaviour {

    private string firstSaveDateSaveKey = "firstSaveDate";
    private string lastSaveDateSaveKey = "lastSaveDate";

    public double getPassedSecFromFirstSaveDate() {
        return _getPassedSec(firstSaveDateSaveKey);
    }

    public double getPassedSecFromLastSaveDate() {
        return _getPassedSec(lastSaveDateSaveKey);
    }

    public void updateLastSaveDateString() {
        _updateDateString(lastSaveDateSaveKey);
    }

    // The same text that forceSetFirstSaveDate takes back.
    public string getFirstSaveDateString() {
        return _getDateString(firstSaveDateSaveKey);
    }

    public void forceSetFirstSaveDate(string dateString) {
        PlayerPrefs.SetString(firstSaveDateSaveKey, dateString);
    }

    public void reset() {
        _updateDateString(firstSaveDateSaveKey);
        _updateDateString(lastSaveDateSaveKey);
    }

    private double _getPassedSec(string saveKey) {
        var saveDate = DateTime.FromBinary(Convert.ToInt64(_getDateString(saveKey)));
        return (DateTime.Now - saveDate).TotalSeconds;
    }

    private string _getDateString(string saveKey) {
        string dateString = PlayerPrefs.GetString(saveKey);
        if (string.IsNullOrEmpty(dateString)) {
            _updateDateString(saveKey);
            return _getDateString(saveKey);
        }
        return dateString;
    }

    private void _updateDateString(string saveKey) {
        PlayerPrefs.SetString(saveKey, DateTime.Now.ToBinary().ToString());
    }
}
