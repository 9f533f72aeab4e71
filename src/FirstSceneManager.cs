/*
 * Chooses the first scene: on the first launch it saves a flag and loads "push", and on every
 * later launch it loads "default".
 */
using UnityEngine;

public class FirstSceneManager : MonoBehaviour {

    private const string INIT_BOOT_SAVE_KEY = "INIT_BOOT_SAVE_KEY";
	
	void Start () {
		// 最初の起動であれば、プッシュ許可/拒否シーンを実行
        if (PlayerPrefs.GetInt(INIT_BOOT_SAVE_KEY, 0) == 0) {
            // Saved before the load, so "push" runs only on the launch that finds the key missing
            // or 0.
            PlayerPrefs.SetInt(INIT_BOOT_SAVE_KEY, 1);
            PlayerPrefs.Save();
            Application.LoadLevel("push");
        } else {
            // 違う場合は通常起動
            Application.LoadLevel("default");
        }
	}
	


}
