/*
 * One day of a login bonus; productId is looked up in ProductMaster.
 */
namespace Client.Game.Model
{
	/// <summary>
	/// ログインボーナスの1日分のマスタデータです。
	/// </summary>
	public class LoginBonusModel
	{
		public int bonusId;
		public int day;
		public int productId;
	}
}
