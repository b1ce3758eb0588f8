/*
 * Returns text for the device language from a JSON table in Resources/Texts/Localize, which maps
 * each key to language codes and format strings. Initialize must load the table before GetText is
 * called.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using Client.Framework.Core;

namespace Client.Framework.Localization
{
    /// <summary>
    /// 端末の言語に合わせた文言を Texts/Localize から返す
    /// </summary>
    public class LocalizeManager : GameSingleton<LocalizeManager>
    {
        /// <summary>キー → 言語 → 文言</summary>
        private Dictionary<string, Dictionary<string, string>> textTable;

        /// <summary>文言データの読み込み</summary>
        public override void Initialize()
        {
            TextAsset asset = Resources.Load<TextAsset>("Texts/Localize");
            this.textTable = JsonMapper.ToObject<Dictionary<string, Dictionary<string, string>>>(asset.text);
        }

        /// <summary>言語コード。日本語なら "ja"、それ以外は "en"</summary>
        public string GetCurrentShortLang()
        {
            // Any system language other than Japanese falls to "en".
            return Application.systemLanguage == SystemLanguage.Japanese ? "ja" : "en";
        }

        /// <summary>キーの文言に引数を埋め込んで返す。キーがなければ空文字</summary>
        public string GetText(string key, params object[] args)
        {
            Dictionary<string, string> texts;
            if (!this.textTable.TryGetValue(key, out texts))
            {
                return string.Empty;
            }
            // A key that is present needs an entry for the current language code, or the lookup
            // throws. args fill the placeholders, so "{0} coins" with 5 gives "5 coins".
            return string.Format(texts[this.GetCurrentShortLang()], args);
        }
    }
}
