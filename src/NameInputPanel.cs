/*
 * Edits the player's name, starting from the saved name and saving it only when the ok button is
 * pressed.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class NameInputPanel : MonoBehaviour {

	public InputField inputField;

	void Start(){
		inputField.text = FindObjectOfType<Player> ().GetPlayerName ();
	}

	public void OnTextChange () {
		// Line breaks typed into the field are removed, and the field is disabled for one frame
		// and re-enabled so that it is no longer selected.
		if (inputField.text.Contains ("\r") || inputField.text.Contains ("\n")) {
			inputField.text = inputField.text.Replace ("\r", string.Empty).Replace ("\n", string.Empty);
			StartCoroutine (DeselectInputField ());
		}
	}

	IEnumerator DeselectInputField () {
		yield return null;
		inputField.gameObject.SetActive (false);
		yield return null;
		inputField.gameObject.SetActive (true);
	}
		
	public void OnButtonClick(string buttonName){
		switch(buttonName){
		// Any other button name is ignored; ok saves the text as typed, even when it is empty.
		case "ok":
			FindObjectOfType<Player> ().SetPlayerName (inputField.text);
			Destroy (gameObject);
			break;
		case "cancel":
			Destroy (gameObject);
			break;
		}
	}
}
