/*
 * Keeps on/off settings in PlayerPrefs, one int key per TYPE value, and applies each one to
 * AudioManager. Start reapplies every type's saved value once, and each toggle saves the new value
 * and reapplies it.
 */
using UnityEngine;

public class ConfigManager : MonoBehaviour {

    public enum TYPE {
        SOUND
    }

    /// <summary>
    /// Joined with the enum name, so SOUND is stored under "CONFIG_SAVE_KEYSOUND".
    /// </summary>
    private const string CONFIG_SAVE_KEY = "CONFIG_SAVE_KEY";

	void Start () {
        foreach (TYPE type in System.Enum.GetValues(typeof(TYPE))) {
            this.OnConfigFlagChange(type);
        }
	}
	
    public bool GetConfigFlag(TYPE type) {
        // A missing key reads as 0, so a new install starts with the flag off and sound playing.
        return PlayerPrefs.GetInt(this.GetConfigSaveKey(type), 0) == 1;
    }

    public void ToggleConfigFlag(TYPE type) {
        int saveValue = this.GetConfigFlag(type) ? 0 : 1;
        PlayerPrefs.SetInt(this.GetConfigSaveKey(type), saveValue);
        PlayerPrefs.Save();
        OnConfigFlagChange(type);
    }

    private string GetConfigSaveKey(TYPE type) {
        return ConfigManager.CONFIG_SAVE_KEY + type.ToString();
    }

    private void OnConfigFlagChange(TYPE type) {
        switch(type) {
            case TYPE.SOUND:
                // A true SOUND flag means muted: set mute and also stop any BGM already playing;
                // false only clears mute.
                if (this.GetConfigFlag(type)) {
                    AudioManager.Instance.MuteMode = true;
                    AudioManager.Instance.StopBgmImmediately();
                } else {
                    AudioManager.Instance.MuteMode = false;
                }
                break;
        }
    }

}
