using UnityEngine;

/// <summary>
/// The colour laid over the screen; StartFade moves it from the current colour to another over a
/// time.
/// </summary>
public class CameraFade : MonoBehaviour {

    public Color color = Color.clear;

    private Color fromColor = Color.clear;
    private Color toColor = Color.clear;
    private float fadeSec;
    private float fadeTimer;

    public void StartFade(Color targetColor, float seconds) {
        fromColor = color;
        toColor = targetColor;
        fadeSec = seconds;
        fadeTimer = 0;
    }

    void Update() {
        fadeTimer += Time.deltaTime;
        color = fadeTimer >= fadeSec ? toColor : Color.Lerp(fromColor, toColor, fadeTimer / fadeSec);
    }
}
