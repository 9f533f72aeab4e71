/*
 * Shows a message by fading in and removes itself when the close button is pressed. Closing first
 * runs the stored callback, swaps the text to a loading note and hides the button. It then waits
 * 0.2 seconds, plays the alpha tween in reverse and destroys the object after one more tween
 * duration.
 */
using UnityEngine;
using UnityEngine.UI;
using uTools;
using System;
using System.Collections;

public class ModalDialog : MonoBehaviour {

    public Text bodyText;
    public GameObject closeButton;
	public uTweenPosition utPosition;
	public uTweenAlpha utAlpha;

	Action closeCallback;

    public void Show(string text, Action _closeCallback) {
        bodyText.text = text;
		closeCallback = _closeCallback;
		utAlpha.Play (PlayDirection.Forward);
    }

    public void OnCloseButtonClick() {
        if (closeCallback != null) closeCallback();

        bodyText.text = "Loading...";
        closeButton.gameObject.SetActive(false);

        StartCoroutine(Delay(0.2f, () => {
            
			utAlpha.Play(PlayDirection.Reverse);
			StartCoroutine(Delay(utAlpha.duration, () => {
				GameObject.Destroy(this.gameObject);
			}));
        }));
    }

    IEnumerator Delay(float delay, Action callback) {
        yield return new WaitForSeconds(delay);
        callback();
    }
}
