/*
 * Looks up a cube by id in the loaded list. Find returns null when no cube matches.
 */
using System.Collections.Generic;

namespace Client.Game.Model.Master
{
	/// <summary>
	/// キューブのマスター
	/// </summary>
	public class CubeItemMaster
	{
		public List<CubeItemModel> allList;

		public CubeItemModel Get(int id)
		{
			return this.allList.Find(model => model.id == id);
		}
	}
}
