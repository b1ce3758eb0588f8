/*
 * Base for dialogs that remember a one-shot callback when shown and run it on Close. Hide runs a
 * callback given directly and leaves the stored one untouched, so a later Close still calls it.
 */
using System;
using Client.Framework.Core;

namespace Client.Framework.Behaviours.UI.Dialog
{
    /// <summary>
    /// ダイアログの基底クラス。表示でGameObjectを有効にし、閉じると無効にしてコールバックを呼ぶ。
    /// </summary>
    public class AnimationDialog : SystemBehaviour
    {
        /// <summary>Close()で呼ぶコールバック</summary>
        private Action onClosed;

        /// <summary>コールバックなしで表示</summary>
        public void Show()
        {
            this.Show(null);
        }

        /// <summary>表示して、Close()で呼ぶコールバックを覚える</summary>
        public virtual void Show(Action onClosed)
        {
            this.onClosed = onClosed;
            this.SetActive(true);
        }

        /// <summary>閉じて、表示時に渡されたコールバックを一度だけ呼ぶ</summary>
        public void Close()
        {
            Action action = this.onClosed;
            // The field is cleared before the callback runs, so the callback fires once and may
            // call Show with a new callback without that one being wiped.
            this.onClosed = null;
            this.Hide(action);
        }

        /// <summary>閉じて、渡されたコールバックを呼ぶ</summary>
        public void Hide(Action onHidden)
        {
            this.SetActive(false);
            if (onHidden != null)
            {
                onHidden();
            }
        }
    }
}
