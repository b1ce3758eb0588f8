/*
 * Displays the given password and resizes the dialog to fit the text before it opens.
 */
using Client.Framework.UI.Dialog;
using UnityEngine;
using System;
using UnityEngine.UI;
using Client.Framework.Localization;
using Client.Framework.Core;
namespace Client.Game.View.Dialog
{
	public class DeviceChangeShowPasswordDialog : TextDialog
	{

		[SerializeField] Text passwordText = default;
		
		public void Show(string password,System.Action onClosed)
		{
			passwordText.text = password;
			UpdateSize();
			base.Show(onClosed);
		}
			
	}
}
