namespace Client.Game.Model
{
	/// <summary>
	/// コレクションのキューブ（ステージの背景）
	/// </summary>
	public class CubeItemModel
	{
		public int id;
		/// <summary>Localization key of the name.</summary>
		public string name;
		/// <summary>Sheet under Sprites/Bg/.</summary>
		public string spriteSheetName;
		/// <summary>"#rrggbb"</summary>
		public string color;
		/// <summary>Price in points.</summary>
		public int cost;
	}
}
