using UnityEngine;
using Client.Framework.Core;

namespace Client.Game.View.Tiled
{
	/// <summary>
	/// マップの1マス分の絵
	/// </summary>
	public class MapChip : SystemBehaviour
	{
		/// <summary>データ座標(x, y, 高さ)</summary>
		public Vector3 dataPosition;
		public SpriteRenderer spriteRenderer;
	}
}
