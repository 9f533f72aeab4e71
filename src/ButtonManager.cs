/*
 * Routes named UI button events to game actions, and nearly every case runs only while AppManager
 * is in its NORMAL state. A case either switches that state, calls another manager found in the
 * scene, or opens a confirm dialog whose OK path makes the change. The class also fades the menu
 * panel in and out with two alpha tweens. It keeps the sound and BGM button labels in step with
 * ConfigManager and BgmManager. Start caches AppManager, which OnButtonInput reads first, and sets
 * the labels and hides the panel before any press.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonManager : MonoBehaviour {

    /// <summary>
    /// Root of the menu: hidden in Start and after each close animation ends, shown at once on
    /// "menu".
    /// </summary>
    public GameObject menuPanel = null;
    /// <summary>
    /// Fades the menu background; its duration decides how long a close waits before deactivating
    /// menuPanel.
    /// </summary>
    public uTools.uTweenAlpha menuPanelBgUT = null;
    /// <summary>
    /// Fades the menu buttons; on "menu_close" it reverses first, and its duration delays the ad
    /// request and the background fade.
    /// </summary>
    public uTools.uTweenAlpha menuPanelButtonUT = null;
    public Text bgmConfigButtonText = null;
    public Text soundConfigButtonText = null;
    /// <summary>
    /// A fresh copy is instantiated under the "Canvas" object on each "name" press; this class
    /// keeps no reference to it.
    /// </summary>
    public GameObject nameInputPanelPrefab = null;
    public GameObject quitButton = null;

    /// <summary>
    /// Shown while the menu is closing and hidden as it opens.
    /// </summary>
    public GameObject menuLoadingTextObj = null;

    private Player player;
    private AppManager appManager;

    /// <summary>
    /// Chooses Japanese or English texts for dialogs and labels; set once in Start from the system
    /// language.
    /// </summary>
    private bool isLangJa = true;

    void Start () {
        this.isLangJa = Application.systemLanguage == SystemLanguage.Japanese;
        this.appManager = FindObjectOfType<AppManager>();

        // Must run after isLangJa is set on the line above, since the sound label's wording
        // depends on it.
        this.UpdateSoundConfigButtonText();
        this.UpdateBgmConfigButtonText();

        this.menuPanel.SetActive(false);
    }

    public void OnButtonInput(string buttonName) {
       // Every button, including "menu_close", is ignored while the app is in any other state, so
       // modes and pending resets can't be stacked.
       if (this.appManager.state != AppManager.STATE.NORMAL) {
            return;
        }

        switch (buttonName) {
            case "water":
                // These three cases only change AppManager.state; the work for each mode is driven
                // by code that reads that state.
                this.appManager.state = AppManager.STATE.WATER_CHANGE;
                break;
            case "picture":
                this.appManager.state = AppManager.STATE.PICTURE;
                break;
            case "pool":
                this.appManager.state = AppManager.STATE.POOL_LV_UP;
                break;
            case "food":
                FindObjectOfType<FoodManager>().PostFood();
                break;

            case "option":
                break;

            case "reset":
                // Sets the normal OK/Cancel/Close labels before showing the two-choice dialog.
                DialogManager.Instance.SetLabel(Define.NORMAL_DIALOG_SELECT_TEXT_1, Define.NORMAL_DIALOG_SELECT_TEXT_2, Define.NORMAL_DIALOG_SELECT_TEXT_3);
                DialogManager.Instance.ShowSelectDialog(!isLangJa ? "Are you really sure you want to delete current " + Define.DEFAULT_PLAYER_NAME + " and keep new one?" : "現在の"+Define.DEFAULT_PLAYER_NAME+"とお別れして新しい"+ Define.DEFAULT_PLAYER_NAME + "を育てます。本当によろしいですか？", (bool result) => {

                    // キャンセル押下時
                    if (result == false) {
                        return;
                    }
                    // Only OK reaches here; cancel leaves the state unchanged.
                    this.appManager.state = AppManager.STATE.RESET;

                });
                break;
            case "name":
                // The close runs asynchronously, so the name panel is created while the menu is
                // still fading out.
                this.CloseMenuPanel();

                GameObject nameInputPanel = Instantiate(this.nameInputPanelPrefab);
                // worldPositionStays false keeps the prefab's local layout relative to the Canvas
                // rather than its world position.
                nameInputPanel.transform.SetParent(GameObject.Find("Canvas").transform, false);

                break;

            case "watch":
                this.appManager.SetWatchMode(true);
                break;
            case "watch_end":
                this.appManager.SetWatchMode(false);
                break;

            case "menu":
                this.menuPanel.SetActive(true);
                this.menuLoadingTextObj.SetActive(false);
                this.menuPanelBgUT.Play(uTools.PlayDirection.Forward);
                this.menuPanelButtonUT.Play(uTools.PlayDirection.Forward);
                break;
            case "menu_close":
                // Close sequence: buttons fade out, an interstitial is requested after their
                // duration, the background fades 0.1 s later, and the panel is deactivated only
                // after that fade. For example, with 0.3 s and 0.5 s tweens the panel hides 0.9 s
                // after the press.
                this.menuPanelButtonUT.Play(uTools.PlayDirection.Reverse);
                this.menuLoadingTextObj.SetActive(true);
                InstantTimer.Instance.Wait(this.menuPanelButtonUT.duration, () => {
                    FindObjectOfType<AdManager>().ShowInst(1);
                    InstantTimer.Instance.Wait(0.1f, () => {
                        this.menuPanelBgUT.Play(uTools.PlayDirection.Reverse);
                        InstantTimer.Instance.Wait(this.menuPanelBgUT.duration, () => {
                            this.menuPanel.SetActive(false);
                        });
                    });
                });
                break;
            case "data_transfer_add":
                FindObjectOfType<DataTransferManager>().AddData();
                break;
            case "data_transfer_get":
                // Hides the menu before DataTransferManager spawns its code input panel.
                this.CloseMenuPanel();
                FindObjectOfType<DataTransferManager>().StartGetData();
                break;
            case "other_apps":
                Application.OpenURL(Define.OTHER_APPS_URL);
                break;

            case "sound":
                // Toggling first means the label below reads the newly saved flag.
                FindObjectOfType<ConfigManager>().ToggleConfigFlag(ConfigManager.TYPE.SOUND);
                this.UpdateSoundConfigButtonText();
                break;
            case "bgm":
                // Advance, then play, so the new track starts at once; the label then reads the
                // updated index.
                FindObjectOfType<BgmManager>().ProgressCurrentBgmIndex();
                FindObjectOfType<BgmManager>().PlayCurrentBgm();
                this.UpdateBgmConfigButtonText();
                break;

            case "review":

                Application.OpenURL(Define.AN_STORE_URL);
                break;

            case "quit":
                string dialogText = !isLangJa ? "Quit Application?" : "アプリケーションを終了しますか？";
                DialogManager.Instance.SetLabel(Define.NORMAL_DIALOG_SELECT_TEXT_1, Define.NORMAL_DIALOG_SELECT_TEXT_2, Define.NORMAL_DIALOG_SELECT_TEXT_3);
                DialogManager.Instance.ShowSelectDialog(dialogText, (bool result) => {

                    // キャンセル押下時
                    if (result == false) {
                        return;
                    }
                    // Only OK reaches here; cancel keeps the app running.
                    this.appManager.QuitApp();

                });
                break;
        }
    }
    
    /// <summary>
    /// Shorter close than "menu_close": both tweens reverse together, no ad is requested, and the
    /// panel is deactivated after the background's duration.
    /// </summary>
    private void CloseMenuPanel() {
        this.menuPanelButtonUT.Play(uTools.PlayDirection.Reverse);
        this.menuPanelBgUT.Play(uTools.PlayDirection.Reverse);
        InstantTimer.Instance.Wait(this.menuPanelBgUT.duration, () => {
            this.menuPanel.SetActive(false);
        });
    }

    /// <summary>
    /// Label is "BGM:" followed by BgmManager's text for the current track.
    /// </summary>
    private void UpdateBgmConfigButtonText() {
        string textBase = "BGM:";

        var bgm = FindObjectOfType<BgmManager>();

        string generateText = textBase + bgm.GetCurrentBgmNoText();

        
        this.bgmConfigButtonText.text = generateText;
    }

    private void UpdateSoundConfigButtonText() {
        var config = FindObjectOfType<ConfigManager>();

        string text = (!isLangJa ? "Sound " : "サウンド ");
        // A true SOUND flag means muted (see ConfigManager), so the label shows the current state:
        // muted gives "OFF", not muted gives "ON".
        text += config.GetConfigFlag(ConfigManager.TYPE.SOUND) ? "OFF" : "ON";
        this.soundConfigButtonText.text = text;
    }

}
