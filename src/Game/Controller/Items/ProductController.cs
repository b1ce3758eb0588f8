/*
 * Keeps a per-product daily purchase count in PlayerPrefsEx, using a date key and a count key,
 * each suffixed with the product id. Buy raises the count for today, then sends every item of the
 * product to the ItemInventory present box, labelled with the product's name.
 */
using System;
using Client.Framework.Core;
using Client.Framework.Dao;
using Client.Game.Model;
using Client.Game.Model.Master;

namespace Client.Game.Controller.Items
{
	/// <summary>
	/// 商品の参照と購入を行います。購入したアイテムはプレゼントボックス(ItemInventory)に届きます。
	/// </summary>
	public class ProductController : Singleton<ProductController>
	{
		enum SaveKey
		{
			ProductBuyDate,
			ProductBuyCount
		}

		public ProductModel Get(int productId)
		{
			return GameSingleton<MasterManager>.Instance.Get<ProductMaster>().Get(productId);
		}

		/// <summary>
		/// 本日その商品を購入した数を返します。
		/// </summary>
		public int GetTodayBuyCount(int productId)
		{
			// A stored date from another day reads as 0, and the next Buy overwrites the old
			// count. For example, after three purchases yesterday, today returns 0 and a Buy
			// stores 1.
			if (PlayerPrefsEx.GetString(SaveKey.ProductBuyDate.ToString() + productId) != this._Today())
			{
				return 0;
			}
			return PlayerPrefsEx.GetInt(SaveKey.ProductBuyCount.ToString() + productId, 0);
		}

		/// <summary>
		/// 本日の購入数を数え、商品のアイテムをプレゼントボックスに送ります。
		/// </summary>
		public void Buy(int productId)
		{
			var count = this.GetTodayBuyCount(productId) + 1;
			PlayerPrefsEx.SetString(SaveKey.ProductBuyDate.ToString() + productId, this._Today());
			PlayerPrefsEx.SetInt(SaveKey.ProductBuyCount.ToString() + productId, count);
			var product = this.Get(productId);
			foreach (var itemData in product.itemDataList)
			{
				ItemInventory.Instance.Add(itemData.itemId, itemData.count, product.name);
			}
		}

		private string _Today()
		{
			// The local date as yyyyMMdd, so the count resets at local midnight.
			return DateTime.Now.ToString("yyyyMMdd");
		}
	}
}
