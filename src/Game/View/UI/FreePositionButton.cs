/*
 * Lets a UI element be dragged freely while the grab point stays under the pointer.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Client.Game.View.UI
{
	public class FreePositionButton : EventTrigger
	{
		private Vector3 offset;

		/// <summary>
		/// Example: an element at (100, 200) with the pointer at (90, 190) gives an offset of (10,
		/// 10); dragging to (150, 250) places it at (160, 260). The pointer's z is 0, so the
		/// element keeps its own z.
		/// </summary>
		public override void OnBeginDrag(PointerEventData data)
		{
			this.offset = this.transform.position - (Vector3)data.position;
		}

		public override void OnDrag(PointerEventData data)
		{
			this.transform.position = (Vector3)data.position + this.offset;
		}

		public override void OnEndDrag(PointerEventData data)
		{
			Debug.Log("OnEndDrag called.");
		}
	}
}
