using UnityEngine;
using System;
using System.Collections;
using System.IO;

/// <summary>
/// Captures the screen to a file in the data folder and hands back its path once it is written.
/// </summary>
public class ScreenShot : MonoBehaviour {
    private static ScreenShot _instance;

    public static ScreenShot Instance {
        get {
            if (_instance == null) {
                _instance = new GameObject("ScreenShot").AddComponent<ScreenShot>();
                DontDestroyOnLoad(_instance.gameObject);
            }
            return _instance;
        }
    }

    private string fileName = "screenshot.png";

    public void Take(Action<string> callback) {
        StartCoroutine(_take(callback));
    }

    private IEnumerator _take(Action<string> callback) {
        string path = Path.Combine(Application.persistentDataPath, fileName);
        File.Delete(path);
        Application.CaptureScreenshot(fileName);
        // The capture is written at the end of the frame.
        while (!File.Exists(path)) {
            yield return null;
        }
        callback(path);
    }
}
