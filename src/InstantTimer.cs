using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Calls an action after a delay, on an object kept across scene loads.
/// </summary>
public class InstantTimer : MonoBehaviour {
    private static InstantTimer _instance;

    public static InstantTimer Instance {
        get {
            if (_instance == null) {
                _instance = new GameObject("InstantTimer").AddComponent<InstantTimer>();
                DontDestroyOnLoad(_instance.gameObject);
            }
            return _instance;
        }
    }

    public void Wait(float seconds, Action callback) {
        StartCoroutine(_wait(seconds, callback));
    }

    private IEnumerator _wait(float seconds, Action callback) {
        yield return new WaitForSeconds(seconds);
        callback();
    }
}
