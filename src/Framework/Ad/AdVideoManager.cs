using System;
using Client.Framework.Core;

namespace Client.Framework.Ad
{
    /// <summary>
    /// リワード動画管理（AdMobPluginで再生）
    /// </summary>
    public class AdVideoManager : GameSingleton<AdVideoManager>
    {
        /// <summary>
        /// True from Show until the plugin reports the close.
        /// </summary>
        public bool playing { get; private set; }

        AdPlugin plugin;

        /// <summary>
        /// 初期化: the plugin lives on this object and loads the first video.
        /// </summary>
        public override void Initialize()
        {
            if (this.plugin == null)
            {
                this.plugin = this.gameObject.AddComponent<AdMobPlugin>();
            }
            this.plugin.Initialize(this._OnFinished);
        }

        /// <summary>
        /// 再生できる動画があるか
        /// </summary>
        public bool IsReady()
        {
            return this.plugin.IsReady();
        }

        /// <summary>
        /// 再生: onFinished gets true only when the video rewarded before it closed.
        /// </summary>
        public void Show(Action<bool> onFinished)
        {
            this.playing = true;
            this.plugin.Show(onFinished);
        }

        void _OnFinished(bool success)
        {
            this.playing = false;
        }
    }
}
