/*
 * Describes a Tiled tileset by its name and firstgid, and maps local tile ids to sprite names.
 * Parse reads only the name and firstgid, so sprite names come only from SetSpriteName or a copy.
 */
using System.Collections.Generic;
using LitJson;

namespace Client.Framework.Tiled
{
    /// <summary>
    /// Tiledのタイルセット。タイルid(gid - firstgid)ごとに表示するスプライト名を持つ
    /// </summary>
    public class Tileset : TiledBase
    {
        public string name;
        public int firstgid;
        Dictionary<int, string> spriteNames = new Dictionary<int, string>();

        public Tileset()
        {
        }

        public Tileset(Tileset tileset)
        {
            this.name = tileset.name;
            this.firstgid = tileset.firstgid;
            // The copy gets its own dictionary, so later SetSpriteName calls on either tileset do
            // not affect the other.
            this.spriteNames = new Dictionary<int, string>(tileset.spriteNames);
        }

        public override void Parse(JsonData json)
        {
            this.name = (string)json["name"];
            this.firstgid = (int)json["firstgid"];
        }

        public void SetSpriteName(int id, string spriteName)
        {
            this.spriteNames[id] = spriteName;
        }

        /// <summary>名前が無いタイルはnull</summary>
        public string GetSpriteName(int id)
        {
            string spriteName;
            this.spriteNames.TryGetValue(id, out spriteName);
            return spriteName;
        }
    }
}
