/*
 * One shop offer: a product, a price in gems or coins, a daily limit and a sale day.
 */
namespace Client.Game.Model
{
	/// <summary>
	/// ショップの販売情報です。
	/// </summary>
	public class ShopModel
	{
		public enum ShopType
		{
			GemShop,
			CoinShop
		}

		public int id;
		public int shopType;
		public int productId;
		public int gem;
		public int coin;
		/// <summary>1日の購入上限数</summary>
		public int count;
		/// <summary>販売する曜日("all"なら毎日)</summary>
		public string dayOfWeek;

		public ShopType GetShopType()
		{
			// The stored int maps 0 to GemShop and 1 to CoinShop. Any other value still casts
			// without error.
			return (ShopType)this.shopType;
		}
	}
}
