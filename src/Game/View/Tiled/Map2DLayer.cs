/*
 * Holds one layer's chips in a flat row-major list of width*height slots. Every slot stays null
 * until SetTileChip fills it.
 */
using System.Collections.Generic;

namespace Client.Game.View.Tiled
{
	/// <summary>
	/// マップの1レイヤー分の絵。チップはマスの並び(行ごと)で、絵のないマスはnull
	/// </summary>
	public class Map2DLayer
	{
		public string name;
		public int width;
		List<MapChip> chipList;

		public Map2DLayer(string name, int width, int height)
		{
			this.name = name;
			this.width = width;
			this.chipList = new List<MapChip>(new MapChip[width * height]);
		}

		public void SetTileChip(int x, int y, MapChip chip)
		{
			// The slot is y*width+x: on a 4-wide layer, (1,2) is slot 9. An index past the list
			// throws.
			this.chipList[y * this.width + x] = chip;
		}

		public List<MapChip> GetTileChipList()
		{
			// Returns the layer's own list, not a copy.
			return this.chipList;
		}
	}
}
