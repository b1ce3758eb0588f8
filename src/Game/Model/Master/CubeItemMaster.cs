using System.Collections.Generic;
using System.Linq;

namespace Client.Game.Model.Master
{
	/// <summary>
	/// キューブのマスター
	/// </summary>
	public class CubeItemMaster
	{
		public List<CubeItemModel> allList = new List<CubeItemModel>();

		public CubeItemModel Get(int id)
		{
			return this.allList.FirstOrDefault(model => model.id == id);
		}
	}
}
