/*
 * Wraps a rewarded-video plugin component behind the game-wide singleton. Initialize adds the
 * plugin once and hands it the finish handler. IsReady and Show then forward to the plugin, while
 * playing records that a show is in progress.
 */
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
        /// Showから閉じるまでtrue
        /// </summary>
        public bool playing { get; private set; }

        AdPlugin plugin;

        /// <summary>
        /// 初期化（プラグインを付けて最初の動画を読み込む）
        /// </summary>
        public override void Initialize()
        {
            // plugin stays null until Initialize runs, so IsReady and Show need Initialize first;
            // a repeated Initialize reuses the existing component.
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
        /// 再生。報酬を得て閉じた時だけonFinishedにtrueを渡す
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
