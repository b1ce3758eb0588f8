/*
 * Text input dialog built on AnimationDialog. Show clears the field first, and each button closes
 * the dialog before calling its callback. Both callbacks are protected and do nothing by default,
 * so subclasses can set them.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Client.Framework.Behaviours.UI.Dialog;

namespace Client.Framework.UI.Dialog
{
    /// <summary>
    /// 文字入力ダイアログ。決定で入力文字列を、いいえで何も渡さずにコールバックする。
    /// </summary>
    public class InputTextDialog : AnimationDialog
    {
        [SerializeField]
        protected InputField inputField;

        /// <summary>決定ボタンのコールバック（入力文字列）</summary>
        protected Action<string> onClickedDecide = (text) => { };

        /// <summary>いいえボタンのコールバック</summary>
        protected Action onClickedNoButton = () => { };

        /// <summary>入力欄を空にして表示</summary>
        public new void Show()
        {
            // Show is declared new, so the field is cleared only when Show is called through this
            // type, not through an AnimationDialog reference.
            this.inputField.text = string.Empty;
            base.Show();
        }

        /// <summary>決定ボタン</summary>
        public void OnClickDecideButton()
        {
            this.Close();
            this.onClickedDecide(this.inputField.text);
        }

        /// <summary>いいえボタン</summary>
        public void OnClickNoButton()
        {
            this.Close();
            this.onClickedNoButton();
        }
    }
}
