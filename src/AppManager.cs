/*
 * Runs the game as a state machine polled every frame. Start sets NEW on first launch, recorded in
 * PlayerPrefs, or START otherwise. Update turns each one-shot state into work plus a next state,
 * usually NORMAL or a waiting state. Dialog callbacks move the flow on by setting state, and the
 * public state property lets other code do the same; WATER_CHANGE, PICTURE and POOL_LV_UP are not
 * set in this class. Going to the background registers local notifications, and returning moves to
 * RESUME, which checks again whether the player is alive.
 */
using UnityEngine;

public class AppManager : MonoBehaviour {
    /// <summary>
    /// NEW, WATER_CHANGE, WATER_CHANGE_END, PICTURE, POOL_LV_UP, DIE and RESET are handled in one
    /// Update and replaced. NORMAL, WAITING and CANT_UPDATE_WAITING do nothing until something sets
    /// a new state. NONE and NEW_WAITING have no case in Update.
    /// </summary>
    public enum STATE{
        NONE,
        NEW,            //初起動時
        NEW_WAITING,
        START,          //起動時
        RESUME,         //ポーズからの復帰時
        NORMAL,         //通常時
        WAITING,        //管理待ち
        CANT_UPDATE_WAITING, //管理待ち（ポーズなどで途中から始めても進まなくなるモード）
        WATER_CHANGE,
        WATER_CHANGE_END,
        PICTURE,
        POOL_LV_UP,
        DIE,
        RESET,
    }
    public bool isLangJa = true;
    public GameObject player;
    public GameObject uiCanvas;
    public GameObject buttons;
    public GameObject texts;
    public GameObject watchEndButton;
    public GameObject modalDialogPrefab;

    private GrowManager growManager;
    private WaterManager waterManager;
    private FoodManager foodManager;
    private Player playerClass;
    private AdManager adManager;
    public STATE state {get;set;}
    private float AD_SHOW_INTERVAL_SEC = 45;
    private float updateIntervalCount = 0.0f;
    /// <summary>
    /// Value 1 means the app has booted before; GetInt returns 0 for a missing key, so a fresh
    /// install counts as a first boot.
    /// </summary>
    private string firstBootFlagSaveKey = "firstBootFlag";
    private bool isWatchMode;

    /// <summary>
    /// Finds the managers once for Start and later callbacks. vSync is turned off so the 60 fps
    /// targetFrameRate takes effect, and Japanese text is chosen when the system language is
    /// Japanese.
    /// </summary>
    void Awake(){
        Application.targetFrameRate = 60;
        QualitySettings.vSyncCount = 0;
        isLangJa = Application.systemLanguage == SystemLanguage.Japanese;
        growManager = FindObjectOfType<GrowManager>();
        waterManager = FindObjectOfType<WaterManager>();
        foodManager = FindObjectOfType<FoodManager>();
        playerClass = FindObjectOfType<Player>();
        adManager = FindObjectOfType<AdManager>();
    }

	// Use this for initialization
	void Start () {
        // Both branches start the saved BGM; only the starting state differs.
        if (PlayerPrefs.GetInt(firstBootFlagSaveKey) != 1) {
            PlayerPrefs.SetInt(firstBootFlagSaveKey, 1);
            state = STATE.NEW;
            FindObjectOfType<BgmManager>().PlayCurrentBgm();
        } else {
            state = STATE.START;
            FindObjectOfType<BgmManager>().PlayCurrentBgm();
        }
	}

	// Update is called once per frame
	void Update () {
        if(state != STATE.NORMAL){
            updateIntervalCount = 0;
        }
		switch(state){
		// Goes straight to NORMAL and redraws size, day, water and food, without the growth dialog
		// that START shows.
		case STATE.NEW:
            state = STATE.NORMAL;
            growManager.updatePlayerSizeOnly();
            growManager.updateDayText();
            waterManager.updateWaterColor();
            foodManager.updateFoodText();
            break;
		case STATE.START:
		case STATE.RESUME:
            // Pending notifications are cleared, since the app is in the foreground again.
            Notification.ResetAllLocalNotifications();
            // With player type 0 nothing else runs and the state is left unchanged, so this case
            // repeats on the next frame.
            if(FindObjectOfType<Player>().GetPlayerType () != 0){
                if(waterManager.isAlive() && foodManager.isAlive()){
                    // Only START shows the growth dialog and server notice; RESUME just updates
                    // the size.
                    if(state == STATE.START){
                        growManager.updatePlayerSizeAndDispDialog();
                        // The dialog ad runs only when CheckServerNotice reports false, and with
                        // ShowDialogAd's default of 100 it always passes the random check.
                        ServerNotice.Instance.CheckServerNotice((result) => {
                            if(!result){
                                //2016/09/24 ダイアログクリック確率は変更をさけるためそのまま
                                adManager.ShowDialogAd();
                            }
                        });
                    } else {
                        growManager.updatePlayerSizeOnly();
                    }
                    state = STATE.NORMAL;
                    growManager.updateDayText();
                    waterManager.updateWaterColor();
                    foodManager.updateFoodText();
                } else {
                    // When water or food is not alive the displays are still updated before the
                    // DIE state hides the UI.
                    waterManager.updateWaterColor();
                    foodManager.updateFoodText();
                    state = STATE.DIE;
                }
            }
            break;
		case STATE.NORMAL:
            break;
		// WAITING is set before changeWater, so a state that changeWater sets itself is not
		// overwritten and the change starts only once.
		case STATE.WATER_CHANGE:
            state = STATE.WAITING;
            waterManager.changeWater();
            break;
		case STATE.WATER_CHANGE_END:
            _showWaterChangeEndDialog();
            state = STATE.NORMAL;
            break;
        case STATE.PICTURE:
            // As with WATER_CHANGE, WAITING comes first; the screenshot callback later sets
            // NORMAL.
            state = STATE.WAITING;
            _takePicture();
            break;
        case STATE.POOL_LV_UP:
            state = STATE.WAITING;
            _showPoolLvUpDialog();
            break;
        // Hides the UI and player and switches to CANT_UPDATE_WAITING before opening the dialog,
        // whose button sets RESET; OnApplicationPause leaves this state alone.
        case STATE.DIE:
            uiCanvas.SetActive(false);
            player.SetActive(false);
            waterManager.updateWaterColor();
            foodManager.updateFoodText();
            state = STATE.CANT_UPDATE_WAITING;
            _showDieDialog();
            break;
        // DeleteAll wipes every saved value, including the first-boot, review and BGM keys.
        // Reloading the scene then makes the next Start see a first boot.
        case STATE.RESET:
            PlayerPrefs.DeleteAll();
            Application.LoadLevel(Application.loadedLevel);
            break;
        case STATE.WAITING:
            break;
        case STATE.CANT_UPDATE_WAITING:

            break;
		}
	}

    /// <summary>
    /// Opens two intro dialogs, the second from the first one's callback. Cleaning the water and
    /// setting NORMAL happen right away, not after the dialogs close.
    /// </summary>
    public void ShowNewDialog(){
        DialogManager.Instance.SetLabel(Define.NORMAL_DIALOG_SELECT_TEXT_1,Define.NORMAL_DIALOG_SELECT_TEXT_2,Define.NORMAL_DIALOG_SELECT_TEXT_3);
        DialogManager.Instance.ShowSubmitDialog(!isLangJa ? "Grow your " + Define.DEFAULT_PLAYER_NAME + "!" : "あなたの" + Define.DEFAULT_PLAYER_NAME + "を育てましょう", !isLangJa ? "Care of " + Define.DEFAULT_PLAYER_NAME + " is very easy.\nFeed your " + Define.DEFAULT_PLAYER_NAME + " once every four days and clean once a week." : "育て方はとっても簡単です。\n四日に一度は餌をやり、一週間に一度は掃除しましょう。\n" + Define.DEFAULT_PLAYER_NAME + "は毎日少しずつ大きくなります。", (result) => {
            DialogManager.Instance.SetLabel(Define.NORMAL_DIALOG_SELECT_TEXT_1,Define.NORMAL_DIALOG_SELECT_TEXT_2,Define.NORMAL_DIALOG_SELECT_TEXT_3);
            DialogManager.Instance.ShowSubmitDialog(!isLangJa ? "First, Let's feed your " + Define.DEFAULT_PLAYER_NAME + "." : "さっそく餌をあげてみましょう", !isLangJa ? Define.DEFAULT_PLAYER_NAME + " looks a little hungry.\nFeed it until full." : Define.DEFAULT_PLAYER_NAME + "は少しおなかが減っているようです。\n満腹になるまで餌をあげましょう。", (nextresult) => {

            });
        });
        waterManager.SetWaterClean();
        state = STATE.NORMAL;
    }

    /// <summary>
    /// When the player dismisses the completion dialog, either the review dialog or an interstitial
    /// is shown, never both.
    /// </summary>
    private void _showWaterChangeEndDialog(){
        var text = string.Empty;
        text += !isLangJa ? "Completed!" : "綺麗になりました！";
        text += "\n";
        text += !isLangJa ? "Clean once a week." : "一週間に一度は掃除してあげましょう";
        var addDialog = Instantiate(modalDialogPrefab);
        var modalDialog = addDialog.GetComponent<ModalDialog> ();
        modalDialog.Show(text, () => {
			if(!_showReviewDialog()){
				adManager.ShowInst();
			}
		});
    }

	// レビューを書いてもらうためのダイアログを掃除後に表示する
	// 成長7日以上、確率: 1/2
	// 一度クリックしたら二度とでないように
	private bool _showReviewDialog(){
		// Returns true only when the dialog was opened, which tells the caller to skip the
		// interstitial. The flag is set on either button, so declining also stops it for good.
		string reviewFlagName = "reviewFlag";
		if (PlayerPrefs.GetInt (reviewFlagName) != 0) {
			return false;
		}
		if (growManager.getDay () < 7) {
			return false;
		}
		if (Random.Range (0, 2) != 0) {
			return false;
		}
		DialogManager.Instance.SetLabel(Define.REVIEW_DIALOG_SELECT_TEXT_1,Define.REVIEW_DIALOG_SELECT_TEXT_2,Define.REVIEW_DIALOG_SELECT_TEXT_3);
		DialogManager.Instance.ShowSelectDialog(Define.REVIEW_DIALOG_TITLE, Define.REVIEW_DIALOG_BODY, (result) => {
			PlayerPrefs.SetInt (reviewFlagName, 1);
			if(result){
				Application.OpenURL(Define.AN_STORE_URL);
			}
		});
		return true;
	}

    /// <summary>
    /// The dialog's only callback sets RESET, which Update handles by wiping saves and reloading.
    /// </summary>
    private void _showDieDialog(){
        var playerName = playerClass.GetPlayerName();

        DialogManager.Instance.SetLabel(Define.NORMAL_DIALOG_SELECT_TEXT_1,Define.NORMAL_DIALOG_SELECT_TEXT_2,Define.NORMAL_DIALOG_SELECT_TEXT_3);
        DialogManager.Instance.ShowSubmitDialog(!isLangJa ? "Your " + playerName + " has died.\nLet's grow the new one." : playerName + "は死んでしまいました……。\n新しい" + Define.DEFAULT_PLAYER_NAME + "を育てましょう。", (result) => {
            state = STATE.RESET;
        });
    }

    private void OnApplicationPause(bool pauseStatus) {
        Debug.Log("OnApplicationPause:" + pauseStatus.ToString());
        if(pauseStatus){
            _registerLocalNotifications();
        } else if(state != STATE.CANT_UPDATE_WAITING){
			// Any resume moves to RESUME, even from a waiting or dialog state, so that flow starts
			// again from here; only the death dialog's wait is kept, so death is not shown twice.
			state = STATE.RESUME;
        }
    }

    /// <summary>
    /// Buttons are hidden so they stay out of the screenshot and come back in the callback. "[p1]"
    /// in the share text becomes the player name, and NORMAL is set only when the callback runs.
    /// </summary>
    private void _takePicture(){
        buttons.SetActive(false);
        ScreenShot.Instance.Take((imagePath) => {
            buttons.SetActive(true);
            var playerName = FindObjectOfType<Player>().GetPlayerName();
            var shareText = Define.SHARE_TEXT + "\n" + Define.SHARE_URL_TEXT;
            shareText = shareText.Replace("[p1]", playerName);
            SocialConnector.Share(shareText, string.Empty, imagePath);
            state = STATE.NORMAL;
        });
    }

    /// <summary>
    /// Only the "no" branch sets NORMAL here; on "yes" the pool level is raised and the state is
    /// left to other code.
    /// </summary>
    private void _showPoolLvUpDialog(){
        DialogManager.Instance.SetLabel(Define.NORMAL_DIALOG_SELECT_TEXT_1,Define.NORMAL_DIALOG_SELECT_TEXT_2,Define.NORMAL_DIALOG_SELECT_TEXT_3);
        DialogManager.Instance.ShowSelectDialog(!isLangJa ? "Do you want to change more big cage?" : "もう少し広いケージに変更しますか？", !isLangJa ? "(*" + Define.DEFAULT_PLAYER_NAME + " will look smaller than now.)" : "（変更すると、" + Define.DEFAULT_PLAYER_NAME + "が今までより小さく見えます）", (result) => {
            if(result){
                growManager.incrementPoolLv();
            } else {
                state = STATE.NORMAL;
            }
        });
    }

    /// <summary>
    /// Clears all notifications, then registers them with ids counted up from 0; only reminders
    /// with positive seconds take an id. For example, if only the two water ones are positive they
    /// get ids 0 and 1. Then 49 weekly reminders follow for weeks 2 to 50.
    /// </summary>
    private void _registerLocalNotifications(){
        var playerName = playerClass.GetPlayerName();
        var id = 0;
        Notification.ResetAllLocalNotifications();
        double noticeSeconds = foodManager.getHungryNoticeSeconds();
        if(noticeSeconds > 0){
            var message = !isLangJa ? playerName + " requests to feed." : playerName + "が餌を欲しがっています。";
            Notification.RegisterLocalNotification(id, noticeSeconds, message);
            id++;
        }
        noticeSeconds = foodManager.getNearDeathHungryNoticeSeconds();
        if(noticeSeconds > 0){
            var message = !isLangJa ? "Feed now! " + playerName + " is dying!" : "急いで餌をあげてください！　" + playerName + "が死んでしまいそうです！";
           Notification.RegisterLocalNotification(id, noticeSeconds, message);
            id++;
        }
        noticeSeconds = waterManager.getHalfWaterQualitySeconds();
        if(noticeSeconds > 0){
            var message = !isLangJa ? playerName + " requests to clean." : playerName + "が掃除してほしそうにしています。";
           Notification.RegisterLocalNotification(id, noticeSeconds, message);
            id++;
        }
        noticeSeconds = waterManager.getNearDeathWaterQualitySeconds();
        if(noticeSeconds > 0){
            var message = !isLangJa ? "Clean now! " + playerName + " is dying!" : "急いで掃除してあげてください！　" + playerName + "が死んでしまいそうです！";
           Notification.RegisterLocalNotification(id, noticeSeconds, message);
            id++;
        }
        for(int i=2;i<=50;i++){
            // For i = 2 this is 604800 * 2 = 1209600 seconds (14 days); the largest, i = 50, is
            // 30240000, well inside int range.
            noticeSeconds = 7 * 24 * 60 * 60 * i;
            var message = !isLangJa ? "Remember " + Define.DEFAULT_PLAYER_NAME + "..." : Define.DEFAULT_PLAYER_NAME + "のこと、たまには思い出してあげてください…";
           Notification.RegisterLocalNotification(id, noticeSeconds, message);
            id++;
        }
    }

    /// <summary>
    /// Hides texts and buttons and shows only the end button. Leaving watch mode shows an exit
    /// message whose dismissal tries an interstitial.
    /// </summary>
    public void SetWatchMode(bool flag){
        texts.gameObject.SetActive(!flag);
        buttons.gameObject.SetActive(!flag);
        watchEndButton.gameObject.SetActive(flag);
        isWatchMode = flag;
        updateIntervalCount = 0;
        if(!flag){
			var text = string.Empty;
			text += !isLangJa ? "Exit watching mode." : "鑑賞モードを終了します。";
			var addDialog = Instantiate(modalDialogPrefab);
			var modalDialog = addDialog.GetComponent<ModalDialog> ();
			modalDialog.Show(text, () => {
				adManager.ShowInst();
			});
        }
    }

	/// <summary>
	/// Registers the same reminders as going to the background, then quits.
	/// </summary>
	public void QuitApp(){
		_registerLocalNotifications();
		Application.Quit();
	}
}
