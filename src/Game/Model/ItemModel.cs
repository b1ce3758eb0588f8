/*
 * A plain master data row for one item, found by id through ItemMaster.
 */
namespace Client.Game.Model
{
	/// <summary>
	/// アイテムのマスタデータです。
	/// </summary>
	public class ItemModel
	{
		public int id;
		public string name;
		public string comment;
		public string thumbnail;
		/// <summary>ジェム、コイン以外のアイテムの所持数を保存するキー</summary>
		public string saveKey;
	}
}
