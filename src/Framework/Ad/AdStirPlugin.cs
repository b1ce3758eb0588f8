/*
 * Declares state fields but overrides nothing, so it keeps the base behavior: never ready and an
 * immediate failed result from Show.
 */
using UnityEngine;

namespace Client.Framework.Ad
{
    /// <summary>
    /// 動画広告プラグイン
    /// </summary>
    public class AdStirPlugin : AdPlugin
    {
        public bool playingMovie;

        public bool rewardable
        {
            get;
            private set;
        }

        const string media = "YOUR_MEDIA_ID";
        const int spot = 1;

        bool loaded;

        bool was_paused;
    }
}
