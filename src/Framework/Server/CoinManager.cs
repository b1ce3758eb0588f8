/*
 * Keeps the coin balance only in PlayerPrefs under "Coin". Coins reads it on every access (0 when
 * nothing is stored), and Add changes it by a signed amount through PlayerPrefsEx.
 */
using Client.Framework.Core;

namespace Client.Framework.Server
{
    /// <summary>所持コインをデバイスに保存して管理します。</summary>
    public class CoinManager : GameSingleton<CoinManager>
    {
        private const string SaveKey = "Coin";

        /// <summary>所持コイン</summary>
        public int Coins
        {
            get { return PlayerPrefsEx.GetInt(SaveKey); }
        }

        /// <summary>コインを増減します。saveがtrueなら即座に保存します。</summary>
        public void Add(int value, bool save)
        {
            PlayerPrefsEx.AddInt(SaveKey, value, save);
        }
    }
}
