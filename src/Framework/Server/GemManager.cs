using Client.Framework.Core;

namespace Client.Framework.Server
{
    /// <summary>所持ジェムをデバイスに保存して管理します。</summary>
    public class GemManager : GameSingleton<GemManager>
    {
        private const string SaveKey = "Gem";
        /// <summary>サーバの残高へまだ送っていない増減</summary>
        private const string UnsentKey = "GemUnsent";

        /// <summary>所持ジェム</summary>
        public int Gems
        {
            get { return PlayerPrefsEx.GetInt(SaveKey); }
        }

        /// <summary>saveがtrueなら即座に保存し、syncがtrueならサーバへ送る増減として記録します（送信はしません）。</summary>
        public void Add(int value, bool save, bool sync)
        {
            if (sync)
            {
                PlayerPrefsEx.AddInt(UnsentKey, value);
            }
            PlayerPrefsEx.AddInt(SaveKey, value, save);
        }
    }
}
