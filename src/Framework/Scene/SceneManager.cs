/*
 * Fades the screen with one lazily created ColorFadeTransition, and can load a scene once a
 * fade-out completes. FadeIn, FadeOut and Load only record a target; Update advances the fade each
 * frame and, when the fade ends with a scene pending, loads that scene.
 */
using UnityEngine;
using Client.Framework.Core;

namespace Client.Framework.Scene
{
    /// <summary>フェードを挟んでシーンを切り替えます。</summary>
    public class SceneManager : GameSingleton<SceneManager>
    {
        private IFade fade;
        private float fadeTime;
        private float elapsedTime;
        private float startRange;
        private float endRange;
        private bool fading;
        /// <summary>フェードアウト後に読み込むシーン</summary>
        private string nextScene;

        /// <summary>fadeTime秒でフェードアウトしてからシーンを読み込みます。</summary>
        public void Load(string scene, float fadeTime, string transition)
        {
            this.nextScene = scene;
            this.FadeOut(fadeTime, transition);
        }

        public void FadeIn(float time, string transition)
        {
            this._StartFade(time, transition, 0f);
        }

        public void FadeOut(float time, string transition)
        {
            this._StartFade(time, transition, 1f);
        }

        public bool IsFading()
        {
            return this.fading;
        }

        private void _StartFade(float time, string transition, float range)
        {
            if (this.fade == null)
            {
                var obj = new GameObject(transition);
                obj.transform.SetParent(this.transform);
                // AddComponent runs the transition's Awake at once, so a new fade object starts at
                // range 1 (black). The transition string only names this object when it is first
                // created.
                this.fade = obj.AddComponent<ColorFadeTransition>();
            }
            this.fadeTime = time;
            this.elapsedTime = 0f;
            // Starting from the current range lets a fade begin partway without a jump.
            this.startRange = this.fade.Range;
            this.endRange = range;
            this.fading = true;
        }

        void Update()
        {
            if (!this.fading)
            {
                return;
            }
            this.elapsedTime += Time.deltaTime;
            // rate is elapsed time over duration, clamped to 1. Fading from 0 to 1 over 0.5 s
            // gives range 0.5 after 0.25 s, and a duration of 0 or less finishes on the first
            // Update.
            float rate = this.fadeTime > 0f ? Mathf.Clamp01(this.elapsedTime / this.fadeTime) : 1f;
            this.fade.Range = Mathf.Lerp(this.startRange, this.endRange, rate);
            if (rate < 1f)
            {
                return;
            }
            this.fading = false;
            if (this.nextScene != null)
            {
                string scene = this.nextScene;
                // Cleared before loading so a later fade does not load the same scene again.
                this.nextScene = null;
                UnityEngine.SceneManagement.SceneManager.LoadScene(scene);
            }
        }
    }
}
