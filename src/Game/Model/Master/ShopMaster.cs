/*
 * Finds a shop entry by its id, or returns null when none matches.
 */
using System.Collections.Generic;

namespace Client.Game.Model.Master
{
	public class ShopMaster
	{
		public List<ShopModel> allList;

		public ShopModel Get(int id)
		{
			return this.allList.Find(model => model.id == id);
		}
	}
}
