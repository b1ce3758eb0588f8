/*
 * Finds a product by its productId field and returns null when no product matches.
 */
using System.Collections.Generic;

namespace Client.Game.Model.Master
{
	public class ProductMaster
	{
		public List<ProductModel> allList;

		public ProductModel Get(int productId)
		{
			return this.allList.Find(model => model.productId == productId);
		}
	}
}
