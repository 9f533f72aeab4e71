/*
 * Fills a UI panel with a native ad. Update waits initDelaySec seconds, then Init registers the
 * spot and asks for ad data once. When the data arrives, the first ad's title, description,
 * sponsor text and image go into the UI. Optional bounce and typing effects then play, and clicks
 * on the image go to the ad. The background is hidden at Awake unless in debug mode and is shown
 * when an ad arrives.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class IMobileNativeAd : MonoBehaviour {
	public Image bgImage;
	public Text AdTitle;
	public Text AdDescription;
	public Text AdSponcered;
	public RawImage AdImage;
	public uTools.uTweenScale adImageUtScale;
	public bool isUseImageEffect;
	public bool isUseTextEffect;
    /// <summary>
    /// Longer titles are cut: with 12, a 20-character title keeps 11 characters plus "…".
    /// </summary>
    public int maxTitleLen = 12;
    public float initDelaySec;
    public IMobileAdIds iOSIMobileAdIds;
    public IMobileAdIds AnIMobileAdIds;

    private bool isInit;
    private float initDelayTimer;
    private IMobileAdIds ids = new IMobileAdIds();

    void Awake(){
        if(!Define.DEBUG_MODE){
            bgImage.gameObject.SetActive(false);
        }
    }

    void Update(){
        // isInit is set at the start of Init, so Init runs only once even if ad data never
        // arrives.
        if(isInit){
            return;
        }
        initDelayTimer += Time.deltaTime;
        if(initDelayTimer >= initDelaySec){
            Init();
        }
    }

    void Init(){
        isInit = true;
        ids = AnIMobileAdIds;
        IMobileSdkAdsUnityPlugin.registerInline(ids.partnerId, ids.mediaId, ids.spotId);
        IMobileSdkAdsUnityPlugin.start(ids.spotId);
		System.Action<IMobileNativeAdObject[]> activation = delegate(IMobileNativeAdObject[] adArray) {
			// Only the first ad in the array is used.
			var ad = adArray[0];
			bgImage.gameObject.SetActive(true);
			var showTitle = ad.AdTitle;
			if(showTitle.Length > maxTitleLen){
				showTitle = showTitle.Substring(0, maxTitleLen-1);
				showTitle += "…";
			}
			AdTitle.text = showTitle;
			AdDescription.text = ad.AdDescription;
			AdSponcered.text = ad.AdSponserd;
			AdImage.texture = ad.AdImage;
			if(isUseImageEffect){
				PlayImageUtScale();
			}
			if(isUseTextEffect){
				StartCoroutine(PlayTextAnimation());
			}
			ad.setClickListener(this.AdImage.gameObject);
		};
		IMobileSdkAdsUnityPlugin.getNativeAdData(ids.spotId, activation);
    }

	// 画像に動きをつける
	private void PlayImageUtScale(){
		// Resets the tween so it replays from scale 0 to 1 over 0.7 seconds with a bouncing ease.
		if (adImageUtScale != null) {
			adImageUtScale.Reset();
			adImageUtScale.duration = 0.7f;
			adImageUtScale.from = new Vector3(0, 0, 0);
			adImageUtScale.to = new Vector3(1f, 1f, 1f);
			adImageUtScale.easeType = uTools.EaseType.easeOutBounce;
			adImageUtScale.Play(uTools.PlayDirection.Forward);
		}
	}

	// テキストアニメーション
	private IEnumerator PlayTextAnimation() {
        // タイマー
		float timer = 0.0f;
        // 何文字目まで表示しているかカウント
		int textNum = 1;
        // 全文
		string allText = AdTitle.text;
        // 表示する文章
		string dispText = string.Empty;

        // 全文非表示の状態にする
		AdTitle.text = string.Empty;

        // For "abc" the loop shows "a", "ab", "abc" and then stops when textNum reaches 4. The
        // timer is checked each frame, so each step waits at least 0.1 seconds.
        while (true) {
            // 時間計測
			timer += Time.deltaTime;

            // 0.1秒を超えたら表示を進める
			if(timer > 0.1f) {
                // 表示文章に全文の対象箇所を入れる
				AdTitle.text = allText.Substring(0, textNum);

                // タイマーをリセット
				timer = 0.0f;

                // 表示文字数カウントを加算
				textNum++;

                // 全て表示しているなら終了
				if (allText.Length < textNum) {
					break;
				}
			}

            yield return null;
        }
    }
}
