/*
 * Implements IFade with a black Image child whose alpha equals Range. Awake builds the cover and
 * starts it fully opaque.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Client.Framework.Scene
{
    /// <summary>画面全体を覆う黒い画像の不透明度でフェードします。Rangeは0(透明)〜1(真っ黒)です。</summary>
    public class ColorFadeTransition : MonoBehaviour, IFade
    {
        private Image image;
        private float range;

        /// <summary>フェードの進み具合（0〜1に収めます）</summary>
        public float Range
        {
            get { return this.range; }
            set
            {
                this.range = Mathf.Clamp01(value);
                this.image.color = new Color(0f, 0f, 0f, this.range);
                // Hiding the cover at 0 keeps a fully transparent image out of the way.
                this.image.gameObject.SetActive(this.range > 0f);
            }
        }

        /// <summary>覆い用の画像を作り、覆った状態から始めます。</summary>
        void Awake()
        {
            var cover = new GameObject("Cover");
            cover.transform.SetParent(this.transform);
            this.image = cover.AddComponent<Image>();
            this.image.rectTransform.sizeDelta = new Vector2(Screen.width, Screen.height);
            // Set only after the image exists, since the setter writes to it; starting at 1 means
            // the screen begins black.
            this.Range = 1f;
        }
    }
}
