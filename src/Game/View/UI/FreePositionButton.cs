using UnityEngine;
using UnityEngine.EventSystems;

namespace Client.Game.View.UI
{
	public class FreePositionButton : EventTrigger
	{
		public override void OnBeginDrag(PointerEventData data)
		{
		}

		public override void OnDrag(PointerEventData data)
		{
		}

		public override void OnEndDrag(PointerEventData data)
		{
			Debug.Log("OnEndDrag called.");
		}
	}
}
