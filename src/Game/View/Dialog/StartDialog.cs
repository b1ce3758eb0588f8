/*
 * Extends the text dialog with an image showing the sprite for a puzzle clear type.
 */
using Client.Framework.UI.Dialog;
using Client.Game;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Client.Game.View.Dialog
{
	public class StartDialog : TextDialog
	{
		[SerializeField]
		private Image itemImage;
		[SerializeField]
		private List<Sprite> itemListPrefab;

		/// <summary>
		/// The enum's integer value indexes the sprite list, so sprites must be ordered as
		/// ClearType is and cover every value used.
		/// </summary>
		public void SetClearType(PuzzleParam.ClearType clearType)
		{
			this.itemImage.sprite = this.itemListPrefab[(int)clearType];
		}
	}
}
