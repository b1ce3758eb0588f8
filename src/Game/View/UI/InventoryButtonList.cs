/*
 * One row in the present box. The owner sets its index, thumbnail and texts, and a click reports
 * the index along with the item name shown.
 */
using System;
using Client.Framework.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Client.Game.View.UI
{
	/// <summary>
	/// プレゼントボックスのアイテム1つ分の行です。
	/// </summary>
	public class InventoryButtonList : SystemBehaviour
	{
		[SerializeField] Image thumbnailImage = default;
		[SerializeField] Text nameText = default;
		[SerializeField] Text countText = default;
		[SerializeField] Text commentText = default;
		[SerializeField] Text periodText = default;

		/// <summary>
		/// A no-op by default, so clicks before a handler is set are ignored.
		/// </summary>
		public Action<int, string> onClicked = (int index, string text) => {};
		private int index;

		public void SetIndex(int index)
		{
			this.index = index;
		}

		public void SetSprite(Sprite sprite)
		{
			this.thumbnailImage.sprite = sprite;
		}

		public void SetText(string itemName, int count, string comment, string period)
		{
			this.nameText.text = itemName;
			// The count gets an x prefix, so 3 becomes "x3".
			this.countText.text = "x" + count;
			this.commentText.text = comment;
			this.periodText.text = period;
		}

		public void OnClick()
		{
			// Sends the name as displayed, so it matches the last SetText.
			this.onClicked(this.index, this.nameText.text);
		}
	}
}
