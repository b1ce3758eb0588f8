/*
 * Switches a tab between selected and unselected; while selected, the marker shows and the button
 * cannot be pressed.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Client.Framework.Behaviours.UI
{
    /// <summary>
    /// タブ。選択中は選択表示を出し、ボタンを押せなくする。
    /// </summary>
    public class TabButton : MonoBehaviour
    {
        [SerializeField]
        private Button button;

        [SerializeField]
        private GameObject selectedObject;

        /// <summary>選択状態を切り替える</summary>
        public void SetActive(bool active)
        {
            // Both fields must be assigned, since neither is checked for null.
            this.selectedObject.SetActive(active);
            this.button.interactable = !active;
        }
    }
}
