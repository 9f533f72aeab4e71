/*
 * Creates one AudioManager on first use, on its own object kept across scene loads, and Awake
 * gives it two AudioSources: a looping one for BGM and one for one-shot effects. Clips load from
 * Resources under Sound/. MuteMode only skips new plays; a track already playing keeps playing
 * until StopBgmImmediately.
 */
using UnityEngine;

/// <summary>
/// Plays the BGM (looped) and the sound effects from Resources; while MuteMode is on nothing
/// plays.
/// </summary>
public class AudioManager : MonoBehaviour {
    private static AudioManager _instance;

    public static AudioManager Instance {
        get {
            if (_instance == null) {
                _instance = new GameObject("AudioManager").AddComponent<AudioManager>();
                DontDestroyOnLoad(_instance.gameObject);
            }
            return _instance;
        }
    }

    public bool MuteMode { get; set; }

    private AudioSource bgmSource;
    private AudioSource seSource;

    void Awake() {
        // Awake runs during AddComponent, so both sources exist by the time Instance returns.
        bgmSource = gameObject.AddComponent<AudioSource>();
        bgmSource.loop = true;
        seSource = gameObject.AddComponent<AudioSource>();
    }

    public void PlaySe(string seName, float pitch) {
        if (MuteMode) {
            return;
        }
        seSource.pitch = pitch;
        seSource.PlayOneShot(Resources.Load<AudioClip>("Sound/" + seName));
    }

    public void PlayBgm(string bgmName) {
        if (MuteMode) {
            return;
        }
        // The same track keeps playing instead of starting over.
        if (bgmSource.isPlaying && bgmSource.clip.name == "Sound/" + bgmName) {
            return;
        }
        bgmSource.Stop();
        bgmSource.clip = Resources.Load<AudioClip>("Sound/" + bgmName);
        bgmSource.Play();
    }

    public void StopBgmImmediately() {
        bgmSource.Stop();
    }
}
