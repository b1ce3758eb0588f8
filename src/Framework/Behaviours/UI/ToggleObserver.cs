/*
 * Keeps an on/off state with one of two objects shown to match it: Toggle sets the state from a
 * given value, and OnClick flips the current one.
 */
using UnityEngine;

namespace Client.Framework.Behaviours.UI
{
    /// <summary>
    /// 押すたびにON/OFFが切り替わるボタン。状態に合わせてON用とOFF用の表示を出し分ける。
    /// </summary>
    public class ToggleObserver : MonoBehaviour
    {
        [SerializeField]
        private GameObject onObject;

        [SerializeField]
        private GameObject offObject;

        /// <summary>ONか</summary>
        public bool pressed { get; private set; }

        /// <summary>状態を指定して表示を合わせる</summary>
        public void Toggle(bool on)
        {
            // pressed starts false, but the two objects only match it after the first Toggle or
            // OnClick.
            this.pressed = on;
            this.onObject.SetActive(on);
            this.offObject.SetActive(!on);
        }

        /// <summary>ボタンから呼ばれ、状態を反転する</summary>
        public void OnClick()
        {
            this.Toggle(!this.pressed);
        }
    }
}
