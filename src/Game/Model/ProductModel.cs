/*
 * A product bundles items. Each ItemData names one item and how many of it the product gives.
 */
using System.Collections.Generic;

namespace Client.Game.Model
{
	/// <summary>
	/// 商品(アイテムのまとまり)のマスタデータです。
	/// </summary>
	public class ProductModel
	{
		public class ItemData
		{
			public int itemId;
			public int count;
		}

		public int productId;
		public string name;
		public string comment;
		public string thumbnail;
		/// <summary>
		/// ShopConfirmDialog reads only the first entry.
		/// </summary>
		public List<ItemData> itemDataList;
	}
}
