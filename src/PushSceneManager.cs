/*
 * Loads the scene named default 0.1 seconds after this object starts.
 */
using UnityEngine;
using System;
using System.Collections;

public class PushSceneManager : MonoBehaviour {


	void Start () {
		StartCoroutine (delay (() => {
			Application.LoadLevel("default");
		}));
	}
	
	IEnumerator delay(Action callback) {
		yield return new WaitForSeconds (0.1f);
		callback ();
	}

}
