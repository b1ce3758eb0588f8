/*
 * Shows the password input dialog with the caller's decide callback. The no-button callback is
 * replaced only when one is passed; otherwise the one already set is kept.
 */
using Client.Framework.UI.Dialog;
using UnityEngine;
using System;
using UnityEngine.UI;
using Client.Framework.Localization;
using Client.Framework.Core;
namespace Client.Game.View.Dialog
{
	public class DeviceChangeInputPasswordDialog : InputTextDialog
	{
		
		public void Show(Action<string> onClickedDecide,Action onClickedNoButton = null)
		{
			this.onClickedDecide = onClickedDecide;
			if(onClickedNoButton != null)
			{
				this.onClickedNoButton = onClickedNoButton;
			}
			base.Show();
		}
			
	}
}
