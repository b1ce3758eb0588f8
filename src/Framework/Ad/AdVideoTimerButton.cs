/*
 * Lets a button start a rewarded video through the shared AdVideoManager instance, passing the
 * caller's result callback straight on.
 */
using System;
using UnityEngine;
using Client.Framework.Core;

namespace Client.Framework.Ad
{
    /// <summary>
    /// 動画再生ボタン
    /// </summary>
    public class AdVideoTimerButton : MonoBehaviour
    {
        /// <summary>
        /// 動画を再生し、結果をonFinishedに渡す
        /// </summary>
        public void ShowMovie(Action<bool> onFinished)
        {
            GameSingleton<AdVideoManager>.Instance.Show(onFinished);
        }
    }
}
