/*
 * Base class for video-ad plugins: holds the shared State enum and two finish callbacks, one
 * passed to each Show and one set once in Initialize. The base IsReady always returns false and
 * the base Show reports failure at once, so a subclass that overrides neither never plays
 * anything.
 */
using UnityEngine;

namespace Client.Framework.Ad
{
    /// <summary>
    /// AD接続共通プラグイン
    /// </summary>
    public class AdPlugin : MonoBehaviour
    {
        public enum State
        {
            None,
            Initalised,
            Loading,
            LoadFailed,
            Loaded,
            Playing,
            PlaySuccess,
            PlayFailed,
            SuccessClose,
            FailedClose,
            Finished,
        }

        public State state;

        /// <summary>
        /// Both callbacks start as no-op lambdas, so invoking one before it is assigned does
        /// nothing.
        /// </summary>
        protected System.Action<bool> onFinished = (bool a) => { };
        public System.Action<bool> onFinishedForController = (bool a) => { };

        /// <summary>
        /// 初期化
        /// </summary>
        public virtual void Initialize(System.Action<bool> onFinishedForController)
        {
            this.onFinishedForController = onFinishedForController;
        }

        /// <summary>
        /// 再生できる状態か
        /// </summary>
        /// <returns></returns>
        public virtual bool IsReady()
        {
            return false;
        }

        /// <summary>
        /// 再生
        /// </summary>
        public virtual void Show(System.Action<bool> onFinished)
        {
            // Reports failure right away through the callback passed in; the stored fields are not
            // used.
            onFinished(false);
        }
    }
}
