/*
 * Holds a Tiled map as lists of layers and tilesets parsed from the map JSON. It offers lookups by
 * name and a lookup from a gid to the tileset that owns it.
 */
using System.Collections.Generic;
using LitJson;

namespace Client.Framework.Tiled
{
    /// <summary>
    /// Tiledのマップ(レイヤーとタイルセットの集まり)
    /// </summary>
    public class TiledMap : TiledBase
    {
        public List<Layer> layers = new List<Layer>();
        public List<Tileset> tilesets = new List<Tileset>();

        public override void Parse(JsonData json)
        {
            foreach (JsonData data in json["layers"])
            {
                var layer = new Layer();
                layer.Parse(data);
                this.layers.Add(layer);
            }
            foreach (JsonData data in json["tilesets"])
            {
                var tileset = new Tileset();
                tileset.Parse(data);
                this.tilesets.Add(tileset);
            }
        }

        public Layer GetLayer(string name)
        {
            // Find returns the first match, or null when no layer has that name.
            return this.layers.Find(layer => layer.name == name);
        }

        public Tileset GetTileset(string name)
        {
            return this.tilesets.Find(tileset => tileset.name == name);
        }

        /// <summary>同じ名前のタイルセットを差し替える</summary>
        public void SetTileset(string name, Tileset tileset)
        {
            // FindIndex gives -1 for an unknown name, so the name must already exist; this
            // replaces a tileset and never adds one.
            this.tilesets[this.tilesets.FindIndex(set => set.name == name)] = tileset;
        }

        /// <summary>gidが属するタイルセット(firstgidがgid以下で最大のもの)</summary>
        public Tileset GetTilesetByGid(int gid)
        {
            Tileset result = null;
            foreach (var tileset in this.tilesets)
            {
                // Example: with tilesets whose firstgid is 1 and 65, gid 70 goes to the second and
                // gid 10 to the first. A gid below every firstgid yields null.
                if (tileset.firstgid <= gid && (result == null || result.firstgid < tileset.firstgid))
                {
                    result = tileset;
                }
            }
            return result;
        }
    }
}
