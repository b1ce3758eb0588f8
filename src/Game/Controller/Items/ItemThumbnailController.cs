/*
 * Finds an item or product in the master data and loads its Sprite from Resources under
 * "Sprites/Item/" plus the master's thumbnail name.
 */
using Client.Framework.Core;
using Client.Framework.Dao;
using Client.Game.Model.Master;
using UnityEngine;

namespace Client.Game.Controller.Items
{
	/// <summary>
	/// マスタのサムネイル名からアイテム、商品の画像を読み込みます。
	/// </summary>
	public class ItemThumbnailController : GameSingleton<ItemThumbnailController>
	{
		private const string ThumbnailPath = "Sprites/Item/";

		public Sprite GetItemThumbnail(int itemId)
		{
			var model = GameSingleton<MasterManager>.Instance.Get<ItemMaster>().Get(itemId);
			// Resources.Load returns null when no sprite exists at that path.
			return Resources.Load<Sprite>(ThumbnailPath + model.thumbnail);
		}

		public Sprite GetProductThumbnail(int productId)
		{
			var model = GameSingleton<MasterManager>.Instance.Get<ProductMaster>().Get(productId);
			return Resources.Load<Sprite>(ThumbnailPath + model.thumbnail);
		}
	}
}
