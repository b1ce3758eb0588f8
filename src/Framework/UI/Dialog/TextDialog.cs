/*
 * Sizes the dialog frame to fit its child Text components. The width is the widest text plus
 * padding, at least 400, and the height is the sum of the text heights plus padding.
 */
using UnityEngine;
using UnityEngine.UI;
using Client.Framework.Behaviours.UI.Dialog;

namespace Client.Framework.UI.Dialog
{
    /// <summary>
    /// 文章を表示するダイアログ。UpdateSize()で枠を文章に合わせる。
    /// </summary>
    public class TextDialog : AnimationDialog
    {
        /// <summary>枠の最小幅</summary>
        private const float MinWidth = 400f;

        /// <summary>枠の余白</summary>
        private const float Padding = 80f;

        /// <summary>子のTextが収まるように枠の大きさを決める</summary>
        public void UpdateSize()
        {
            float width = MinWidth;
            float height = Padding;
            foreach (Text text in this.GetComponentsInChildren<Text>())
            {
                width = Mathf.Max(width, text.preferredWidth + Padding);
                // Example: two texts 300 wide and 50 high give width 400 (300 + 80 = 380 is below
                // the minimum) and height 80 + 50 + 50 = 180.
                height += text.preferredHeight;
            }
            this.GetComponent<RectTransform>().sizeDelta = new Vector2(width, height);
        }
    }
}
