/*
 * Tracks a hunger value from 0 to 100 that drains with real clock time, along with the food
 * objects currently on screen. The value is saved with the time of its last write. Each read
 * subtracts the share of a four-day span that has passed since then and saves any change. Update
 * shows the value as a percentage about once a second and sets AppManager to DIE at zero, and
 * EatFood adds 10. Food spawned by PostFood is listed here and removed by Food when eaten.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class FoodManager : MonoBehaviour {

    public GameObject foodPrefab = null;
    public Text foodText;

    private float UPDATE_INTERVAL_SEC = 1f;
    private float updateIntervalCount;

    private List<GameObject> foodObjList = new List<GameObject>();

    private string lastHungryParamUpdateDateSaveKey = "lastHungryParamUpdateDate";
    private string hungryParamSaveKey = "hungryParam";

    private AppManager appManager;
    private Player player;

	void Start () {
        this.appManager = GameObject.FindObjectOfType<AppManager>();
        this.player = GameObject.FindObjectOfType<Player>();
	}
	
	void Update () {
        this.updateIntervalCount += Time.deltaTime;
        // The count is only reset when the text refreshes, so in the waiting, dead or reset states
        // the check repeats each frame until the state changes.
        if (this.updateIntervalCount > UPDATE_INTERVAL_SEC) {
            if (this.appManager.state == AppManager.STATE.CANT_UPDATE_WAITING
                || this.appManager.state == AppManager.STATE.DIE
                || this.appManager.state == AppManager.STATE.RESET) {
                return;
            }

            this.updateIntervalCount = 0;

            this._updateFoodText();

        }
	}

    public bool isAlive() {
        return this._getHungryParam() > 0;
    }

    public void updateFoodText() {
        this._updateFoodText();
    }

    private void _updateFoodText() {
        int currentHungryParam = this._getHungryParam();
        this.foodText.text = currentHungryParam.ToString() + "%";

        // パラメーターが0になったら死亡状態
        if (currentHungryParam <= 0) {
            // Reached from every refresh, including from EatFood, whenever the drained value has
            // hit 0.
            this.appManager.state = AppManager.STATE.DIE;
        }

    }

    public void PostFood() {
        // Spawns above the screen at a random x in [-3, 3], then tweens straight down to a random
        // y in [-2.5, 3] at speed 15.
        Vector2 foodPos = new Vector2(Random.Range(-3f, 3f), 6);
        GameObject food = Instantiate(this.foodPrefab, foodPos, transform.rotation);

        iTween.MoveTo(food, iTween.Hash("y", Random.Range(-2.5f, 3f), "easeType", "linear", "speed", 15f));
        food.name = "food";

        // Scaled to match the player.
        food.transform.localScale = this.player.transform.localScale;

        this.AddCurrentFood(food);

    }

    private void AddCurrentFood(GameObject foodObj) {
        this.foodObjList.Add(foodObj);
    }

    public void MinusCurrentFood(GameObject foodObj) {
        // List.Remove just returns false for an object that isn't in the list.
        this.foodObjList.Remove(foodObj);
    }

    public bool IsFoodExist() {
        return this.foodObjList.Count > 0;
    }

    public List<GameObject> GetFoodObjList() {
        return this.foodObjList;
    }

    public void EatFood() {
        int currentHungryParam = this._getHungryParam();

        // Each meal adds 10, capped at 100 when saved, so 95 becomes 100.
        currentHungryParam += 10;

        this._setSavedHungryParam(currentHungryParam);
        this._updateFoodText();

        FindObjectOfType<Player>().FoodEatEnd();
    }

    private int _getSavedHungryParam() {
        // Defaults to 70 when nothing is saved yet.
        return PlayerPrefs.GetInt(this.hungryParamSaveKey, 70);
    }

    private void _setSavedHungryParam(int num) {
        num = (int)Mathf.Clamp(num, 0, 100);
        PlayerPrefs.SetInt(this.hungryParamSaveKey, num);

        // Every write also stamps the current time, so draining restarts from this moment.
        this._updateLastHungryParamUpdateDateString();
    }

    private void _updateLastHungryParamUpdateDateString() {
        System.DateTime now = System.DateTime.Now;
        // ToBinary keeps the DateTime's kind with its ticks, so FromBinary restores the same
        // moment.
        PlayerPrefs.SetString(this.lastHungryParamUpdateDateSaveKey, now.ToBinary().ToString());
    }

    private double _getPassedSecFromLastHungryParamUpdateDate() {
        System.DateTime now = System.DateTime.Now;
        string lastHungryUpdateDateString = this._getLastHungryParamUpdateDateString();
        System.DateTime lastHungryUpdateDate = System.DateTime.FromBinary(System.Convert.ToInt64(lastHungryUpdateDateString));
        return (now - lastHungryUpdateDate).TotalSeconds;
    }

    private string _getLastHungryParamUpdateDateString() {
        string saveValue = PlayerPrefs.GetString(this.lastHungryParamUpdateDateSaveKey);
        // A fresh install stamps now and rereads, so the first elapsed time is 0.
        if (string.IsNullOrEmpty(saveValue)) {
            this._updateLastHungryParamUpdateDateString();
            return this._getLastHungryParamUpdateDateString();
        }

        return saveValue;
    }

    private int _getHungryParam() {
        double passedSec = this._getPassedSecFromLastHungryParamUpdateDate();
        int savedHungryParam = this._getSavedHungryParam();
        // One point drains per 3456 s (four days / 100) and the loss is truncated. For example, 70
        // saved and 10000 s later gives 10000 / 345600 × 100 = 2.89, truncated to 2, so the value
        // is 68.
        int calculatedHungryParam = savedHungryParam - (int)((passedSec / this._getDeathHungrySeconds()) * 100);
        calculatedHungryParam = Mathf.Max(calculatedHungryParam, 0);
        // Only a changed value is written, which also moves the stamp to now; an unchanged value
        // keeps the old stamp, so time under one point keeps adding up.
        if (calculatedHungryParam != savedHungryParam) {
            this._setSavedHungryParam(calculatedHungryParam);
        }

        return calculatedHungryParam;
    }

    private double _getDeathHungrySeconds() {
        double deathHungrySeconds = 3600 * 24 * 4; // 4日

        return deathHungrySeconds;
    }

    /// <summary>
    /// Seconds until the value falls to 50 at 3456 s per point: 70 gives 20 × 3456 = 69120, and a
    /// value below 50 gives a negative result.
    /// </summary>
    public double getHungryNoticeSeconds() {
        int currentHungryParam = this._getHungryParam();
        int beforeNoticeHungryParam = currentHungryParam - 50;
        double result = (this._getDeathHungrySeconds() / 100.0) * beforeNoticeHungryParam;
        return result;
    }

    /// <summary>
    /// Same for a threshold of 10: 70 gives 60 × 3456 = 207360.
    /// </summary>
    public double getNearDeathHungryNoticeSeconds() {
        int currentHungryParam = this._getHungryParam();
        int beforeNoticeHungryParam = currentHungryParam - 10;
        double result = (this._getDeathHungrySeconds() / 100.0) * beforeNoticeHungryParam;
        return result;
    }

    /// <summary>
    /// Sets hunger to full and stamps the current time.
    /// </summary>
    public void reset() {
        this._setSavedHungryParam(100);
    }

}
