/*
 * Gives the days of one login bonus, sorted by day.
 */
using System.Collections.Generic;

namespace Client.Game.Model.Master
{
	public class LoginBonusMaster
	{
		public List<LoginBonusModel> allList;

		/// <summary>
		/// ボーナスIDの日ごとのリストを日の順で返します。
		/// </summary>
		public List<LoginBonusModel> GetList(int bonusId)
		{
			var list = this.allList.FindAll(model => model.bonusId == bonusId);
			// FindAll returns a new list, so sorting it leaves allList in its loaded order.
			list.Sort((a, b) => a.day - b.day);
			return list;
		}
	}
}
