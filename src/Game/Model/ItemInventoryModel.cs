/*
 * A plain data row for one item received in the present box.
 */
namespace Client.Game.Model
{
	/// <summary>
	/// プレゼントボックスに届いたアイテムです。
	/// </summary>
	public class ItemInventoryModel
	{
		public int itemId;
		public int count;
		public string comment;
		/// <summary>受取期限までの日数(0は期限なし)</summary>
		public int periodDay;
		/// <summary>受け取った日時</summary>
		public string createdAt;
	}
}
