/*
 * Base for the Tiled JSON data types. Load creates the requested subtype, parses the text asset's
 * JSON and hands the root object to that type's Parse.
 */
using UnityEngine;
using LitJson;

namespace Client.Framework.Tiled
{
    /// <summary>
    /// Tiled(JSON形式)のデータの基底クラス
    /// </summary>
    public abstract class TiledBase
    {
        /// <summary>TextAssetのJSONを読み込んで生成</summary>
        public static T Load<T>(TextAsset asset) where T : TiledBase, new()
        {
            T tiled = new T();
            tiled.Parse(JsonMapper.ToObject(asset.text));
            return tiled;
        }

        /// <summary>JSONから値を読み込む</summary>
        public abstract void Parse(JsonData json);
    }
}
