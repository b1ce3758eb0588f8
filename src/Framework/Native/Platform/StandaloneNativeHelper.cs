/*
 * Fills the INativeHelper calls for a desktop build. The version comes from Application.version,
 * notifications are only logged, and sharing opens a web page. Vibration, clearing notifications
 * and saving to the camera roll return without effect.
 */
using System;
using UnityEngine;

namespace Client.Framework.Native.Platform
{
    /// <summary>端末機能の無い環境（PC）向けのヘルパーです。振動・通知・写真フォルダが無いものは何もしません。</summary>
    public class StandaloneNativeHelper : INativeHelper
    {
        public void Vibration()
        {
            return;
        }

        public void SetLocalNotification(string comment, DateTime dateTime)
        {
            Debug.Log("LocalNotification " + dateTime + " " + comment);
        }

        public void ClearLocalNitification()
        {
            return;
        }

        /// <summary>ブラウザで投稿画面を開きます。</summary>
        public void Tweet(string text, string url, string img_file, string callback_obj, string callback_method)
        {
            // Text and url are escaped as query values, so spaces and ampersands in them survive
            // in the link.
            Application.OpenURL("https://twitter.com/intent/tweet?text=" + Uri.EscapeDataString(text) + "&url=" + Uri.EscapeDataString(url));
        }

        public string GetVersion()
        {
            return Application.version;
        }

        public void SaveCameraRoll(string path)
        {
            return;
        }
    }
}
