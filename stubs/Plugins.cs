// Stands in for the game's plug-ins (none of them is here): uTools tweens, iTween, the native
// dialogs, the share sheet, local notifications and the three ad networks. Tweens really move
// their values; the phone's parts and the ads only print what they would show.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace uTools {
public enum PlayDirection { Forward, Reverse }
public enum EaseType { linear, easeOutBounce }

/// <summary>Moves its value from from to to over duration; Reverse moves it back.</summary>
public abstract class uTweener : MonoBehaviour {
    public float duration = 1f;
    public EaseType easeType = EaseType.linear;
    private float factor;
    private int direction;

    public void Reset() { factor = 0; direction = 0; }
    public void Play(PlayDirection playDirection) => direction = playDirection == PlayDirection.Forward ? 1 : -1;

    protected void Update() {
        if (direction == 0) return;
        factor = Mathf.Clamp(factor + direction * Time.deltaTime / Math.Max(duration, 0.0001f), 0, 1);
        Apply(easeType == EaseType.easeOutBounce ? Bounce(factor) : factor);
        if (factor == 0 || factor == 1) direction = 0;
    }

    static float Bounce(float t) {
        if (t < 1 / 2.75f) return 7.5625f * t * t;
        if (t < 2 / 2.75f) return 7.5625f * (t -= 1.5f / 2.75f) * t + 0.75f;
        if (t < 2.5f / 2.75f) return 7.5625f * (t -= 2.25f / 2.75f) * t + 0.9375f;
        return 7.5625f * (t -= 2.625f / 2.75f) * t + 0.984375f;
    }

    protected abstract void Apply(float f);
}

public class uTweenAlpha : uTweener {
    public float from = 0, to = 1;
    protected override void Apply(float f) {
        var graphic = GetComponent<UnityEngine.UI.Graphic>();
        if (graphic != null) graphic.color.a = from + (to - from) * f;
    }
}

public class uTweenScale : uTweener {
    public Vector3 from, to = new Vector3(1, 1, 1);
    protected override void Apply(float f) => transform.localScale = from + (to - from) * f;
}

public class uTweenPosition : uTweener {
    public Vector3 from, to;
    protected override void Apply(float f) => transform.localPosition = from + (to - from) * f;
}
}

/// <summary>Moves an object to a y at a speed, frame by frame.</summary>
public class iTween : MonoBehaviour {
    private float y, speed;

    public static Hashtable Hash(params object[] args) {
        var hash = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) hash[args[i]] = args[i + 1];
        return hash;
    }

    /// <summary>
    /// Only y and speed are read here, and the component is never removed. iTween itself also reads
    /// keys such as time, easetype and oncomplete, and removes its component once the move ends.
    /// </summary>
    public static void MoveTo(GameObject target, Hashtable args) {
        var tween = target.AddComponent<iTween>();
        tween.y = Convert.ToSingle(args["y"]);
        tween.speed = Convert.ToSingle(args["speed"]);
    }

    void Update() {
        var p = transform.position;
        p.y = p.y > y ? Math.Max(y, p.y - speed * Time.deltaTime) : Math.Min(y, p.y + speed * Time.deltaTime);
        transform.position = p;
    }
}

/// <summary>The native dialogs: each is printed with its buttons and kept open until the host
/// answers the newest.</summary>
public class DialogManager {
    public class OpenDialog {
        public string title, message;
        public string[] buttons;
        public Action<bool> callback;
    }

    public static DialogManager Instance { get; } = new DialogManager();
    public readonly List<OpenDialog> open = new List<OpenDialog>();
    private string[] labels = { "OK", "Cancel", "Close" };

    public void SetLabel(string decide, string cancel, string close) => labels = new[] { decide, cancel, close };
    public void ShowSubmitDialog(string message, Action<bool> callback) => Show(null, message, callback, labels[0]);
    public void ShowSubmitDialog(string title, string message, Action<bool> callback) => Show(title, message, callback, labels[0]);
    public void ShowSelectDialog(string message, Action<bool> callback) => Show(null, message, callback, labels[0], labels[1]);
    public void ShowSelectDialog(string title, string message, Action<bool> callback) => Show(title, message, callback, labels[0], labels[1]);

    void Show(string title, string message, Action<bool> callback, params string[] buttons) {
        open.Add(new OpenDialog { title = title, message = message, buttons = buttons, callback = callback });
        Console.WriteLine("[dialog] " + (title == null ? "" : title + ": ") + message + " [" + string.Join("] [", buttons) + "]");
    }

    /// <summary>The newest dialog's decide (true) or cancel (false) button; a one-button dialog
    /// has only decide.</summary>
    public void Answer(bool decide) {
        var dialog = open[open.Count - 1];
        open.Remove(dialog);
        dialog.callback(decide || dialog.buttons.Length == 1);
    }
}

/// <summary>The phone's share sheet.</summary>
public static class SocialConnector {
    public static void Share(string text, string url, string imagePath) =>
        Console.WriteLine("[share] " + text + " | " + url + " | " + imagePath);
}

/// <summary>The phone's local notifications: kept and printed.</summary>
public static class Notification {
    public static readonly List<(int id, double seconds, string message)> scheduled = new List<(int, double, string)>();

    public static void ResetAllLocalNotifications() {
        scheduled.Clear();
        Console.WriteLine("[notification] all cleared");
    }

    public static void RegisterLocalNotification(int id, double seconds, string message) {
        scheduled.Add((id, seconds, message));
        Console.WriteLine("[notification] #" + id + " in " + seconds + " s: " + message);
    }
}

/// <summary>The i-mobile ad network: prints what it would show.</summary>
public static class IMobileSdkAdsUnityPlugin {
    public enum AdType { BANNER }
    public enum AdAlignPosition { CENTER }
    public enum AdValignPosition { BOTTOM }

    public static void registerInline(string partnerId, string mediaId, string spotId) { }
    public static void registerFullScreen(string partnerId, string mediaId, string spotId) { }
    public static void start(string spotId) { }
    public static void show(string spotId) => Console.WriteLine("[ad] imobile full screen " + spotId);
    public static void show(string spotId, AdType type, AdAlignPosition align, AdValignPosition valign, bool high) =>
        Console.WriteLine("[ad] imobile banner " + spotId);
    /// <summary>Answers one placeholder ad.</summary>
    public static void getNativeAdData(string spotId, Action<IMobileNativeAdObject[]> callback) =>
        callback(new[] { new IMobileNativeAdObject() });
}

public class IMobileNativeAdObject {
    public string AdTitle => "Stand-in native ad title";
    public string AdDescription => "A placeholder: no ad network is here.";
    public string AdSponserd => "stand-in";
    public Texture2D AdImage { get; } = new Texture2D();
    public void setClickListener(GameObject target) { }
}

namespace NendUnityPlugin.AD {
/// <summary>The nend ad network's interstitial: prints what it would show.</summary>
public class NendAdInterstitial {
    public static NendAdInterstitial Instance { get; } = new NendAdInterstitial();
    private string spotId;
    /// <summary>
    /// Only the spot id is kept and nothing is fetched, whereas the nend plugin loads an ad from
    /// its network here.
    /// </summary>
    public void Load(string apiKey, string spotId) => this.spotId = spotId;
    public void Show() => Console.WriteLine("[ad] nend interstitial " + spotId);
}
}

namespace GoogleMobileAds.Api {
public enum AdSize { Banner }
public enum AdPosition { Bottom }

public class AdRequest {
    public class Builder {
        public Builder AddTestDevice(string deviceId) => this;
        public AdRequest Build() => new AdRequest();
    }
}

/// <summary>The AdMob banner: prints what it would show.</summary>
public class BannerView {
    private readonly string adUnitId;
    /// <summary>
    /// Never raised in this stub, unlike the Google Mobile Ads plugin, which raises it once a
    /// banner has loaded.
    /// </summary>
    public event EventHandler<EventArgs> OnAdLoaded;
    public BannerView(string adUnitId, AdSize size, AdPosition position) { this.adUnitId = adUnitId; }
    public void LoadAd(AdRequest request) => Console.WriteLine("[ad] admob banner " + adUnitId);
    public void Show() => Console.WriteLine("[ad] admob banner shown");
    public void Hide() => Console.WriteLine("[ad] admob banner hidden");
}

/// <summary>The AdMob interstitial: a shown one closes at once.</summary>
public class InterstitialAd {
    private readonly string adUnitId;
    private bool loaded;
    public event EventHandler<EventArgs> OnAdClosed;
    public InterstitialAd(string adUnitId) { this.adUnitId = adUnitId; }
    /// <summary>
    /// The ad is marked loaded at once. In the plugin loading is asynchronous and can fail, so
    /// IsLoaded there may stay false for a while.
    /// </summary>
    public void LoadAd(AdRequest request) => loaded = true;
    public bool IsLoaded() => loaded;
    public void Show() {
        Console.WriteLine("[ad] admob interstitial " + adUnitId);
        loaded = false;
        OnAdClosed?.Invoke(this, EventArgs.Empty);
    }
    public void Destroy() { }
}
}
