// The game's scenes "first", "push" and "default", built in code as the engine would load them:
// objects, components, prefabs and the wiring of their fields and buttons.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each scene is registered under a name with a builder: first and push build only their one
/// manager object, and default builds the whole play screen in BuildDefault.
/// </summary>
public static class Scenes {
    public static void Register() {
        Engine.AddScene("first", () => new GameObject("FirstSceneManager").AddComponent<FirstSceneManager>());
        Engine.AddScene("push", () => new GameObject("PushSceneManager").AddComponent<PushSceneManager>());
        Engine.AddScene("default", BuildDefault);
    }

    /// <summary>
    /// SetParent with worldPositionStays false keeps the local transform as set, and a null parent
    /// leaves the object at the scene root.
    /// </summary>
    static GameObject Obj(string name, GameObject parent = null) {
        var obj = new GameObject(name);
        obj.transform.SetParent(parent?.transform, false);
        return obj;
    }

    static T Add<T>(string name, GameObject parent = null) where T : Component, new() => Obj(name, parent).AddComponent<T>();

    static Text Label(string name, GameObject parent, string text = "") {
        var label = Add<Text>(name, parent);
        label.text = text;
        return label;
    }

    /// <summary>
    /// The name given here is what Host's press command matches. Target, method name and argument
    /// go to onClick together, so one handler can serve many buttons told apart by their argument.
    /// </summary>
    static Button Btn(string name, GameObject parent, Object target, string method, object argument = null) {
        var button = Add<Button>(name, parent);
        button.onClick.AddListener(target, method, argument);
        return button;
    }

    /// <summary>
    /// Returns the same root after Engine.MakePrefab, so a prefab can be built and assigned in one
    /// expression.
    /// </summary>
    static GameObject Prefab(GameObject root) {
        Engine.MakePrefab(root);
        return root;
    }

    static void BuildDefault() {
        var canvas = Obj("Canvas");
        var texts = Obj("texts", canvas);
        var buttons = Obj("buttons", canvas);
        var buttonManager = Add<ButtonManager>("ButtonManager");
        // Each of these buttons passes its own name to ButtonManager.OnButtonInput, so renaming
        // one changes both the press command and the value the handler gets.
        foreach (var name in new[] { "food", "water", "picture", "menu", "watch" }) Btn(name, buttons, buttonManager, "OnButtonInput", name);
        var poolButton = Btn("pool", buttons, buttonManager, "OnButtonInput", "pool");
        // The pool and watch_end buttons start inactive; GrowManager holds the pool button and
        // AppManager the watch_end one, through fields set below.
        poolButton.gameObject.SetActive(false);
        var watchEnd = Btn("watch_end", canvas, buttonManager, "OnButtonInput", "watch_end").gameObject;
        watchEnd.SetActive(false);

        Add<ConfigManager>("ConfigManager");
        var bgmManager = Add<BgmManager>("BgmManager");
        bgmManager.bgmNameList = new List<string> { "bgm1", "bgm2", "bgm3" };
        Add<TimeManager>("TimeManager");
        Add<CameraFade>("CameraFade");

        // The pet: its sprite, a "mouse_pos" in front of it (it faces left), a collider for taps.
        var pet = Obj("player");
        pet.transform.position = new Vector3(0, -1, -0.1f);
        var sprite = Obj("sprite", pet);
        sprite.AddComponent<Animator>();
        sprite.AddComponent<SpriteRenderer>();
        Obj("mouse_pos", pet).transform.localPosition = new Vector3(-0.25f, -0.1f, 0);
        // The collider's offset is left at its default of zero, so the 0.6 by 0.5 box is centred
        // on the pet's position.
        pet.AddComponent<BoxCollider2D>().size = new Vector2(0.6f, 0.5f);
        var player = pet.AddComponent<Player>();
        player.nameText = Label("name", texts);
        // The tap effect has no parent and is made into a prefab for Player, with a 0.4 second
        // clip that names OnAnimationFinish as its event.
        var tapEffect = Obj("tap_effect");
        var tapAnimator = tapEffect.AddComponent<Animator>();
        tapAnimator.clipLength = 0.4f;
        tapAnimator.clipEvent = "OnAnimationFinish";
        tapEffect.AddComponent<Animation>();
        player.tapEffectPrefab = Prefab(tapEffect);

        var grow = Add<GrowManager>("GrowManager");
        grow.player = pet;
        grow.dayText = Label("day", texts);
        grow.sizeText = Label("size", texts);
        grow.poolChangeButton = poolButton;

        var water = Add<WaterManager>("WaterManager");
        water.bg = Obj("bg");
        water.bg.AddComponent<SpriteRenderer>();
        water.waterText = Label("water", texts);
        // Host.Look counts objects named dirt(Clone), so this prefab must keep the name dirt for
        // its copies to be counted.
        var dirt = Obj("dirt");
        dirt.AddComponent<SpriteRenderer>();
        water.sitPrefab = Prefab(dirt);

        var food = Add<FoodManager>("FoodManager");
        food.foodText = Label("food", texts);
        var foodObj = Obj("food");
        foodObj.AddComponent<SpriteRenderer>();
        foodObj.AddComponent<Food>();
        food.foodPrefab = Prefab(foodObj);

        var app = Add<AppManager>("AppManager");
        app.player = pet;
        app.uiCanvas = canvas;
        app.buttons = buttons;
        app.texts = texts;
        app.watchEndButton = watchEnd;
        app.modalDialogPrefab = ModalDialogPrefab();

        // The menu panel: a background fade and a buttons fade.
        var menuPanel = Obj("menu_panel", canvas);
        // uTweenAlpha changes alpha only on a Graphic on its own object, so the panel and its
        // buttons holder each get an Image before their tween.
        menuPanel.AddComponent<Image>();
        buttonManager.menuPanel = menuPanel;
        buttonManager.menuPanelBgUT = menuPanel.AddComponent<uTools.uTweenAlpha>();
        buttonManager.menuPanelBgUT.duration = 0.3f;
        var menuButtons = Obj("menu_buttons", menuPanel);
        menuButtons.AddComponent<Image>();
        buttonManager.menuPanelButtonUT = menuButtons.AddComponent<uTools.uTweenAlpha>();
        buttonManager.menuPanelButtonUT.duration = 0.3f;
        // Buttons are kept by name so that their labels and the quit button can be attached after
        // the loop; each passes its name to OnButtonInput, like the main buttons.
        var menu = new Dictionary<string, GameObject>();
        foreach (var name in new[] { "menu_close", "name", "reset", "data_transfer_add", "data_transfer_get", "other_apps", "sound", "bgm", "review", "quit", "option" })
            menu[name] = Btn(name, menuButtons, buttonManager, "OnButtonInput", name).gameObject;
        buttonManager.soundConfigButtonText = Label("sound_label", menu["sound"]);
        buttonManager.bgmConfigButtonText = Label("bgm_label", menu["bgm"]);
        buttonManager.quitButton = menu["quit"];
        buttonManager.menuLoadingTextObj = Label("menu_loading", menuPanel, "Loading...").gameObject;
        buttonManager.nameInputPanelPrefab = InputPanel<NameInputPanel>("name_input_panel");

        var transfer = Add<DataTransferManager>("DataTransferManager");
        transfer.codeInputPanelPrefab = InputPanel<DataTransferCodeInputPanel>("code_input_panel");

        // A first launch (no pet type yet) shows the pet type panel.
        if (PlayerPrefs.GetInt("playerType", 0) == 0) {
            // PlayerPrefs is read only while the scene is built, and GetInt's default of 0 counts
            // a missing key as no type. Buttons type1 to type3 pass the ints 1 to 3 to
            // OnButtonClick.
            var select = Add<PlayerSelectPanel>("player_select_panel", canvas);
            for (int type = 1; type <= 3; type++) Btn("type" + type, select.gameObject, select, "OnButtonClick", type);
        }

        var ads = Add<AdManager>("AdManager");
        // Every ad prefab has the ad_ prefix that Look's ads line filters on. That line also needs
        // a (Clone) suffix, so these source objects themselves are not listed.
        ads.nendBannerPrefab = Prefab(Obj("ad_nend_banner"));
        ads.nendBannerPrefab.AddComponent<NendAdManager>();
        var nendInst = Add<NendInterstitial>("ad_nend_inst");
        nendInst.AnNendIds = new NendAdIds { API_KEY = "NEND_API_KEY", SPOT_ID = "NEND_SPOT_ID" };
        ads.nendInstPrefab = Prefab(nendInst.gameObject);
        var imobileBanner = Add<IMobileBanner>("ad_imobile_banner");
        imobileBanner.AnIMobileAdIds = IMobileIds("IMOBILE_BANNER_SPOT_ID");
        ads.imobileBannerPrefab = Prefab(imobileBanner.gameObject);
        var imobileInst = Add<IMobileInterstitial>("ad_imobile_inst");
        imobileInst.AnIMobileAdIds = IMobileIds("IMOBILE_INST_SPOT_ID");
        ads.imobileInstPrefab = Prefab(imobileInst.gameObject);
        var admobBanner = Add<AdmobBanner>("ad_admob_banner");
        admobBanner.anAdId = "ADMOB_BANNER_ID";
        ads.admobBannerPrefab = Prefab(admobBanner.gameObject);
        var admobInst = Add<AdmobInterstitial>("ad_admob_inst");
        admobInst.anAdId = "ADMOB_INST_ID";
        ads.admobInstPrefab = Prefab(admobInst.gameObject);

        // The native ad: its background holds the texts and the image.
        var native = Add<IMobileNativeAd>("native_ad", canvas);
        native.bgImage = Add<Image>("native_ad_bg", native.gameObject);
        native.AdTitle = Label("ad_title", native.bgImage.gameObject);
        native.AdDescription = Label("ad_description", native.bgImage.gameObject);
        native.AdSponcered = Label("ad_sponsored", native.bgImage.gameObject);
        native.AdImage = Add<RawImage>("ad_image", native.bgImage.gameObject);
        native.adImageUtScale = native.AdImage.gameObject.AddComponent<uTools.uTweenScale>();
        native.isUseImageEffect = true;
        native.isUseTextEffect = true;
        native.initDelaySec = 1;
        native.AnIMobileAdIds = IMobileIds("IMOBILE_NATIVE_SPOT_ID");
        ads.nativeAdObjList.Add(native.gameObject);
    }

    static IMobileAdIds IMobileIds(string spotId) =>
        new IMobileAdIds { partnerId = "IMOBILE_PARTNER_ID", mediaId = "IMOBILE_MEDIA_ID", spotId = spotId };

    /// <summary>
    /// The dialog root carries an Image so its 0.2 second alpha tween has a Graphic to change; the
    /// close button calls OnCloseButtonClick with no argument.
    /// </summary>
    static GameObject ModalDialogPrefab() {
        var root = Obj("modal_dialog");
        root.AddComponent<Image>();
        var dialog = root.AddComponent<ModalDialog>();
        dialog.utAlpha = root.AddComponent<uTools.uTweenAlpha>();
        dialog.utAlpha.duration = 0.2f;
        dialog.utPosition = root.AddComponent<uTools.uTweenPosition>();
        dialog.bodyText = Label("body", root);
        dialog.closeButton = Btn("close", root, dialog, "OnCloseButtonClick").gameObject;
        return Prefab(root);
    }

    /// <summary>A panel with an input field and ok and cancel buttons, wired to the panel's script.</summary>
    static GameObject InputPanel<T>(string name) where T : MonoBehaviour, new() {
        var root = Obj(name);
        var panel = root.AddComponent<T>();
        var input = Add<InputField>("input", root);
        // Every text change goes to the panel's OnTextChange. Host's type command sets the text of
        // the first InputField found among live objects.
        input.onValueChanged.AddListener(panel, "OnTextChange");
        // The field is found by reflection, so T must declare a public field named inputField;
        // otherwise GetField returns null and SetValue throws.
        typeof(T).GetField("inputField").SetValue(panel, input);
        Btn("ok", root, panel, "OnButtonClick", "ok");
        Btn("cancel", root, panel, "OnButtonClick", "cancel");
        return Prefab(root);
    }
}
