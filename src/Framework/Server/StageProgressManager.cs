/*
 * Counts plays and clears per stage in persistent preferences, under keys built from the bundle
 * ID, the counter kind and the stage number. Initialize sets that prefix, so it has to run before
 * AddResult for the counts to land under the app's keys.
 */
using Client.Framework.Core;

namespace Client.Framework.Server
{
    /// <summary>ステージごとのプレイ回数とクリア回数をデバイスに記録します。</summary>
    public class StageProgressManager : GameSingleton<StageProgressManager>
    {
        /// <summary>記録のキーに付けるアプリのバンドルID</summary>
        private string bundleId = string.Empty;

        /// <summary>アプリのバンドルIDを設定します。</summary>
        public void Initialize(string bundleId)
        {
            this.bundleId = bundleId;
        }

        /// <summary>プレイ結果を記録します。resultがtrueならクリアとして数えます。</summary>
        public void AddResult(int stage, bool result)
        {
            if (result)
            {
                PlayerPrefsEx.AddInt(this._GetKey("Clear", stage), 1);
            }
            // The play counter goes up on every call whether or not the stage was cleared, so the
            // play count includes the cleared runs.
            PlayerPrefsEx.AddInt(this._GetKey("Play", stage), 1, true);
        }

        /// <summary>記録のキーを返します（例: "com.example.infection.Play3"）。</summary>
        private string _GetKey(string kind, int stage)
        {
            return string.Format("{0}.{1}{2}", this.bundleId, kind, stage);
        }
    }
}
