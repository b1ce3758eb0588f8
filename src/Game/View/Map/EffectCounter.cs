/*
 * Shows the remaining pass count of a counter floor on its tile.
 */
using UnityEngine;
using UnityEngine.UI;
using Client.Framework.Core;
using Client.Game.Controller.Route;

namespace Client.Game.View.Map
{
	/// <summary>
	/// カウンター床の残り回数
	/// </summary>
	public class EffectCounter : SystemBehaviour
	{
		[SerializeField]
		Text countText;

		public void SetPosition(Vector3 position)
		{
			// The z offset of -0.03 sits further toward the viewer than the exit marker's -0.01,
			// so the count draws in front of it.
			cachedTransform.localPosition = QuarterView.Instance.DataToQuarterPosition(position) + Vector3.forward * -0.03f;
		}

		public void SetCount(int count)
		{
			this.countText.text = count.ToString();
		}
	}
}
