/*
 * Finds an item by id in allList, or returns null if none matches.
 */
using System.Collections.Generic;

namespace Client.Game.Model.Master
{
	public class ItemMaster
	{
		public List<ItemModel> allList;

		public ItemModel Get(int id)
		{
			return this.allList.Find(model => model.id == id);
		}
	}
}
