/*
 * Keeps the gem balance in PlayerPrefs under "Gem". Gems reads it on every access (0 when nothing
 * is stored), and Add changes it by a signed amount, flushing to disk only when save is true.
 */
using Client.Framework.Core;

namespace Client.Framework.Server
{
    /// <summary>所持ジェムをデバイスに保存して管理します。</summary>
    public class GemManager : GameSingleton<GemManager>
    {
        private const string SaveKey = "Gem";

        /// <summary>所持ジェム</summary>
        public int Gems
        {
            get { return PlayerPrefsEx.GetInt(SaveKey); }
        }

        /// <summary>ジェムを増減します。saveがtrueなら即座に保存します。syncはサーバ同期の指定ですが、サーバは呼びません。</summary>
        public void Add(int value, bool save, bool sync)
        {
            PlayerPrefsEx.AddInt(SaveKey, value, save);
        }
    }
}
