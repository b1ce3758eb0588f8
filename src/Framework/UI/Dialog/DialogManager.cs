/*
 * Builds simple dialogs from code as child objects of this manager. _CreateDialog adds the title
 * and message and records the dialog as open, then each Show method adds its buttons and, for
 * input dialogs, a text field. Each button's click handler removes its dialog from the open list,
 * deactivates and destroys it, and only then runs the caller's action, so the action already sees
 * the dialog as closed. IsActive reports whether any such dialog is open and can also count
 * AnimationDialog objects in the scene.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Client.Framework.Core;
using Client.Framework.Localization;
using Client.Framework.Behaviours.UI.Dialog;

namespace Client.Framework.UI.Dialog
{
    /// <summary>
    /// OK、はい/いいえ、文字入力のダイアログをコードで組み立てて表示する。
    /// 閉じたダイアログは無効にして破棄するので、開いている数に数えない。
    /// </summary>
    public class DialogManager : SceneSingleton<DialogManager>
    {
        /// <summary>ボタンの高さ位置</summary>
        private const float ButtonY = -120f;

        /// <summary>開いているダイアログ</summary>
        private List<GameObject> dialogList = new List<GameObject>();

        /// <summary>
        /// このクラスのダイアログが開いているか。all が true なら、シーンに開いている AnimationDialog も数える。
        /// </summary>
        public bool IsActive(bool all = false)
        {
            if (this.dialogList.Count > 0)
            {
                return true;
            }
            // The scene-wide search runs only when all is true and this manager has no open dialog
            // of its own.
            return all && FindObjectsOfType<AnimationDialog>().Any(dialog => dialog.IsActive());
        }

        /// <summary>OKボタンだけのダイアログ</summary>
        public void ShowOkDialog(string title, string message, Action onClosed)
        {
            GameObject dialog = this._CreateDialog(title, message);
            this._CreateButton(dialog, "DIALOG_OK", 0f, onClosed);
        }

        /// <summary>はい(1)/いいえ(0)のダイアログ</summary>
        public void ShowYesNoDialog(string title, string message, Action<int> onSelected)
        {
            GameObject dialog = this._CreateDialog(title, message);
            // Yes sits to the left of center and No to the right, both at the shared button
            // height.
            this._CreateButton(dialog, "DIALOG_YES", -120f, () => onSelected(1));
            this._CreateButton(dialog, "DIALOG_NO", 120f, () => onSelected(0));
        }

        /// <summary>文字入力ダイアログ。OKなら(1, 入力)、キャンセルなら(0, 入力)</summary>
        public void ShowInputDialog(string title, string message, Action<int, string> onDecided)
        {
            GameObject dialog = this._CreateDialog(title, message);
            // The field object gets only an InputField component. Each button reads its text at
            // click time, so the callback receives what the user typed.
            InputField inputField = this._CreateChild(dialog, "InputField", new Vector3(0f, -40f, 0f)).AddComponent<InputField>();
            inputField.text = string.Empty;
            this._CreateButton(dialog, "DIALOG_OK", -120f, () => onDecided(1, inputField.text));
            this._CreateButton(dialog, "DIALOG_CANCEL", 120f, () => onDecided(0, inputField.text));
        }

        /// <summary>タイトルと本文を持つダイアログの土台を作る</summary>
        private GameObject _CreateDialog(string title, string message)
        {
            // Names such as Dialog0 and Dialog1 follow the number of open dialogs at the time of
            // creation.
            GameObject dialog = this._CreateChild(this.gameObject, "Dialog" + this.dialogList.Count, Vector3.zero);
            this._CreateText(dialog, "Title", title, new Vector3(0f, 120f, 0f));
            this._CreateText(dialog, "Message", message, new Vector3(0f, 40f, 0f));
            this.dialogList.Add(dialog);
            return dialog;
        }

        /// <summary>ラベル付きボタン。押すとダイアログを閉じてから処理を呼ぶ</summary>
        private void _CreateButton(GameObject dialog, string labelKey, float x, Action onClick)
        {
            GameObject obj = this._CreateChild(dialog, labelKey, new Vector3(x, ButtonY, 0f));
            // The label key also serves as the button object's name, and the text shown comes from
            // the localization manager.
            this._CreateText(obj, "Label", GameSingleton<LocalizeManager>.Instance.GetText(labelKey), Vector3.zero);
            obj.AddComponent<Button>().onClick.AddListener(() =>
            {
                this.dialogList.Remove(dialog);
                dialog.SetActive(false);
                Destroy(dialog);
                onClick();
            });
        }

        private void _CreateText(GameObject parent, string name, string text, Vector3 position)
        {
            this._CreateChild(parent, name, position).AddComponent<Text>().text = text;
        }

        private GameObject _CreateChild(GameObject parent, string name, Vector3 position)
        {
            GameObject obj = new GameObject(name);
            // Passing false to SetParent keeps local values, so the position set next is relative
            // to the parent.
            obj.transform.SetParent(parent.transform, false);
            obj.transform.localPosition = position;
            return obj;
        }
    }
}
