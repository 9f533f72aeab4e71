/*
 * Confirms the chosen pet type in a dialog and, on yes, saves it, sets up the player, shows the
 * new-pet dialog and closes the panel.
 */
using UnityEngine;

public class PlayerSelectPanel : MonoBehaviour {

	private bool isLangJa = (Application.systemLanguage == SystemLanguage.Japanese);

	public void OnButtonClick(int typeId){
		// Type 0 means no pet, so ids of 0 or below are ignored; answering no leaves the panel
		// open.
		if (typeId > 0) {
			DialogManager.Instance.SetLabel(Define.NORMAL_DIALOG_SELECT_TEXT_1,Define.NORMAL_DIALOG_SELECT_TEXT_2,Define.NORMAL_DIALOG_SELECT_TEXT_3);
			DialogManager.Instance.ShowSelectDialog((!isLangJa)?("Are you sure you want to keep this "+Define.DEFAULT_PLAYER_NAME+"?"):("その"+Define.DEFAULT_PLAYER_NAME+"でよろしいですか？"), result => {
				if(result){
					FindObjectOfType<Player> ().SetPlayerType (typeId);
					FindObjectOfType<Player> ().SetPlayerGraphic ();
					FindObjectOfType<AppManager> ().ShowNewDialog ();
					Destroy(gameObject);
				}
			});
		}
	}
}
