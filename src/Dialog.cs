/*
 * Each wrapper first resets DialogManager's button labels to the three Define texts, then opens
 * either a select dialog with decide and cancel or a one-button submit dialog. The submit forms
 * ignore the answer, and ShowTitleDialog passes an empty message.
 */
using System;

/// <summary>
/// Native dialogs with the normal button labels.
/// </summary>
public static class Dialog {

    public static void ShowSelectDialog(string message, Action<bool> callback) {
        _setNormalLabel();
        DialogManager.Instance.ShowSelectDialog(message, callback);
    }

    public static void ShowNormalDialog(string title, string text) {
        _setNormalLabel();
        DialogManager.Instance.ShowSubmitDialog(title, text, (result) => { });
    }

    public static void ShowTitleDialog(string title) {
        _setNormalLabel();
        DialogManager.Instance.ShowSubmitDialog(title, string.Empty, (result) => { });
    }

    private static void _setNormalLabel() {
        DialogManager.Instance.SetLabel(Define.NORMAL_DIALOG_SELECT_TEXT_1, Define.NORMAL_DIALOG_SELECT_TEXT_2, Define.NORMAL_DIALOG_SELECT_TEXT_3);
    }
}
