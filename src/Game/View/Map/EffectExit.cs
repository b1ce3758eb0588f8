/*
 * Places the exit marker on a tile: data coordinates go through QuarterView's conversion and then
 * move 0.01 along z.
 */
using UnityEngine;
using Client.Framework.Core;
using Client.Game.Controller.Route;

namespace Client.Game.View.Map
{
	/// <summary>
	/// 出口のマスに置く目印
	/// </summary>
	public class EffectExit : SystemBehaviour
	{
		/// <summary>データ座標のマスに置く(床より少し手前)</summary>
		public void SetPosition(Vector3 position)
		{
			cachedTransform.localPosition = QuarterView.Instance.DataToQuarterPosition(position) + Vector3.forward * -0.01f;
		}
	}
}
