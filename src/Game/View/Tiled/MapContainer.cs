/*
 * Builds a quarter-view map from a Tiled map. Initialze sets the grid size, clears the layers and
 * sets QuarterView's chip aspect. SetSpriteSheet and SetChipPixelSize must run before
 * CreateWorldFromTiledMap. That method creates a MapChip with a SpriteRenderer for each drawable
 * tile and collects the chips into one Map2DLayer per Tiled layer. GetLayer then finds a layer by
 * name.
 */
using System.Collections.Generic;
using UnityEngine;
using Client.Framework.Core;
using Client.Framework.Tiled;
using Client.Game.Controller.Route;

namespace Client.Game.View.Tiled
{
	/// <summary>
	/// Tiledのマップをクォータービューのチップで並べる
	/// </summary>
	public class MapContainer : SystemBehaviour
	{
		int width;
		int height;
		Vector2 chipPixelSize = Vector2.one;
		List<string> spriteSheetList = new List<string>();
		List<Map2DLayer> layerList = new List<Map2DLayer>();

		/// <summary>マス数と1チップのピクセル数(縦横比をクォータービューに使う)</summary>
		public void Initialze(int width, int height, float chipWidth, float chipHeight)
		{
			this.width = width;
			this.height = height;
			// Only the list is cleared; chip GameObjects made earlier are not destroyed here.
			this.layerList.Clear();
			// The width is scaled to 1: 64x32 pixel chips give a chipSize of (1, 0.5), which later
			// placement uses.
			QuarterView.Instance.chipSize = new Vector2(1f, chipHeight / chipWidth);
		}

		/// <summary>index番目のタイルセットの絵を持つスプライトシート</summary>
		public void SetSpriteSheet(int index, string spriteSheetPath)
		{
			// Pads the list with null so sheets can be set in any order: setting index 2 on an
			// empty list adds three slots.
			while (this.spriteSheetList.Count <= index)
			{
				this.spriteSheetList.Add(null);
			}
			this.spriteSheetList[index] = spriteSheetPath;
		}

		/// <summary>チップの表示の大きさ</summary>
		public void SetChipPixelSize(Vector2 size)
		{
			this.chipPixelSize = size;
		}

		/// <summary>レイヤーごとに、タイルセットがスプライト名を持つマスだけチップを作る</summary>
		public void CreateWorldFromTiledMap(TiledMap map, Color color)
		{
			foreach (var layer in map.layers)
			{
				var mapLayer = new Map2DLayer(layer.name, this.width, this.height);
				for (int y = 0; y < this.height; ++y)
				{
					for (int x = 0; x < this.width; ++x)
					{
						// gid is the global tile id. Subtracting the tileset's firstgid gives the
						// id inside that tileset; for example, gid 37 in a tileset starting at 33
						// is local tile 4.
						int gid = layer.GetSerialtileId(x, y);
						Tileset tileset = map.GetTilesetByGid(gid);
						// An empty cell (no tileset) or a tile with no sprite name gets no chip,
						// and its slot stays null.
						if (tileset == null || tileset.GetSpriteName(gid - tileset.firstgid) == null)
						{
							continue;
						}
						var chip = new GameObject(layer.name + "_" + x + "_" + y).AddComponent<MapChip>();
						chip.cachedTransform.SetParent(cachedTransform);
						chip.dataPosition = new Vector3(x, y, 0f);
						chip.cachedTransform.localPosition = QuarterView.Instance.DataToQuarterPosition(chip.dataPosition);
						chip.cachedTransform.localScale = new Vector3(this.chipPixelSize.x, this.chipPixelSize.y, 1f);
						chip.spriteRenderer = chip.gameObject.AddComponent<SpriteRenderer>();
						// The sheet is chosen by the tileset's position in map.tilesets, so
						// SetSpriteSheet indexes must follow that order. A position beyond the
						// registered sheets throws.
						chip.spriteRenderer.sprite = GameSingleton<ResourceManager>.Instance.GetSprite(this.spriteSheetList[map.tilesets.IndexOf(tileset)], tileset.GetSpriteName(gid - tileset.firstgid));
						chip.spriteRenderer.color = color;
						mapLayer.SetTileChip(x, y, chip);
					}
				}
				this.layerList.Add(mapLayer);
			}
		}

		public Map2DLayer GetLayer(string name)
		{
			// Returns the first layer with that name, or null.
			return this.layerList.Find(layer => layer.name == name);
		}
	}
}
