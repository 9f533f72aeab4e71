/*
 * A panel for entering a data transfer code. Line breaks typed or pasted into the field are
 * removed and end editing. OK hands the text to DataTransferManager and the panel destroys itself.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class DataTransferCodeInputPanel : MonoBehaviour {

    public InputField inputField = null;
    
    public void OnTextChange() {

        if (inputField.text.Contains("\r") || inputField.text.Contains("\n")) {
            inputField.text = inputField.text.Replace("\r", string.Empty).Replace("\n", string.Empty);
            // Focus is dropped by turning the field off and on across two frames rather than
            // inside this change event.
            StartCoroutine(this.DeselectInputField());
        }
    }

    private IEnumerator DeselectInputField() {
        // inputFieldがエディタで上書きされないように遅延させる
        yield return null;
        this.inputField.gameObject.SetActive(false);
        yield return null;
        this.inputField.gameObject.SetActive(true);
    }

    public void OnButtonClick(string buttonName) {
        switch (buttonName) {
            case "ok":
                FindObjectOfType<DataTransferManager>().GetData(inputField.text);
                // GetData has only started its request here; the reply is handled by
                // DataTransferManager, not this panel.
                Destroy(this.gameObject);
                break;
            case "cancel":
                Destroy(this.gameObject);
                break;
        }
    }

}
