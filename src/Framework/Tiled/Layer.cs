/*
 * Reads a Tiled tile layer from JSON: its name, size, optional custom properties and tile grid.
 * The grid is base64 text holding zlib-compressed 4-byte gids, which are unpacked into a flat
 * row-major int array. TiledProperties stores the custom properties as string values keyed by
 * name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using LitJson;

namespace Client.Framework.Tiled
{
    /// <summary>
    /// Tiledのタイルレイヤー。dataはbase64+zlibで格納されたgidの並び(行ごと)
    /// </summary>
    public class Layer : TiledBase
    {
        /// <summary>gidの上位ビットは反転フラグ</summary>
        const uint GidMask = 0x1FFFFFFF;

        /// <summary>
        /// The mask keeps the low 29 bits, so the flag bits are dropped. For example, 0x80000005
        /// becomes 5.
        /// </summary>
        public string name;
        public int width;
        public int height;
        public int[] data;
        public TiledProperties properties = new TiledProperties();

        public override void Parse(JsonData json)
        {
            this.name = (string)json["name"];
            this.width = (int)json["width"];
            this.height = (int)json["height"];
            if (json.ContainsKey("properties"))
            {
                this.properties.Parse(json["properties"]);
            }

            var input = new MemoryStream(Convert.FromBase64String((string)json["data"]));
            var output = new MemoryStream();
            using (var zlib = new ZLibStream(input, CompressionMode.Decompress))
            {
                zlib.CopyTo(output);
            }
            byte[] bytes = output.ToArray();
            // Reads exactly width*height entries of four bytes each, starting at the beginning of
            // the decompressed bytes.
            this.data = new int[this.width * this.height];
            for (int i = 0; i < this.data.Length; ++i)
            {
                this.data[i] = (int)(BitConverter.ToUInt32(bytes, i * 4) & GidMask);
            }
        }

        /// <summary>(x, y)のgid。空は0</summary>
        public int GetSerialtileId(int x, int y)
        {
            // The index is row-major: on a layer 10 wide, (3, 2) is element 23.
            return this.data[y * this.width + x];
        }
    }

    /// <summary>
    /// Tiledのカスタムプロパティ([{name, type, value}])
    /// </summary>
    public class TiledProperties
    {
        Dictionary<string, string> values = new Dictionary<string, string>();

        public void Parse(JsonData json)
        {
            foreach (JsonData property in json)
            {
                // Every value is kept as its JSON text via ToString, whatever its declared type.
                // If a name repeats, the last value is kept.
                this.values[(string)property["name"]] = property["value"].ToString();
            }
        }

        public string GetString(string name)
        {
            return this.values[name];
        }
    }
}
