/*
 * Holds one back-key action per scene and calls it from Update on the frame Escape goes down,
 * which is how Unity reports the Android back button.
 */
using System;
using UnityEngine;
using Client.Framework.Core;

namespace Client.Framework.Native
{
    /// <summary>
    /// Androidのバックキー。押されたフレームにシーンが設定した処理を呼ぶ。
    /// </summary>
    public class AndroidBackKey : SceneSingleton<AndroidBackKey>
    {
        private Action action;

        /// <summary>バックキーの処理を設定</summary>
        public void Set(Action action)
        {
            // Replaces any earlier action; after Reset the key does nothing.
            this.action = action;
        }

        /// <summary>バックキーの処理を外す</summary>
        public void Reset()
        {
            this.action = null;
        }

        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape) && this.action != null)
            {
                this.action();
            }
        }
    }
}
