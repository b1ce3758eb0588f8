/*
 * Builds the purchase dialog at runtime. Each Show destroys the previous buttons and then adds
 * buttons in this order: one per store product, then restore, then close. After that it shows the
 * dialog. Each row's height comes from its index in buttonList, so clearing the list first
 * restarts the layout at the top.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using Client.Framework.Behaviours.UI.Dialog;
using Client.Framework.Core;
using Client.Framework.Localization;

namespace Client.Game.Dialog
{
	/// <summary>
	/// 課金アイテム購入ダイアログ: one button per store product (its title and price), then restore and close.
	/// </summary>
	public class PurchaseDialog : AnimationDialog
	{
		private List<GameObject> buttonList = new List<GameObject>();

		public void Show(Product[] products, Action<string> onBuy, Action onRestore, Action onClosed)
		{
			foreach (var button in this.buttonList)
			{
				Destroy(button);
			}
			this.buttonList.Clear();
			foreach (var product in products)
			{
				string id = product.definition.id;
				// Each button's callback holds its own product id. Title and price are joined by a
				// space, and Trim drops that space when either part is empty.
				this._CreateButton((product.metadata.localizedTitle + " " + product.metadata.localizedPriceString).Trim(), () => onBuy(id));
			}
			this._CreateButton(GameSingleton<LocalizeManager>.Instance.GetText("PURCHASE_DIALOG_BTN_RESTORE"), onRestore);
			// Close hides the dialog and runs onClosed after the hide. Restore goes straight to
			// onRestore and does not hide the dialog.
			this._CreateButton(GameSingleton<LocalizeManager>.Instance.GetText("DIALOG_CANCEL"), () => this.Hide(onClosed));
			base.Show();
		}

		/// <summary>A row: a Button whose child Text is the label.</summary>
		private void _CreateButton(string label, Action onClick)
		{
			var buttonObject = new GameObject("Button" + this.buttonList.Count);
			buttonObject.transform.SetParent(this.transform, false);
			// Rows step down 100 units from y=200: the first button sits at 200 and the third at
			// 0.
			buttonObject.transform.localPosition = new Vector3(0f, 200f - 100f * this.buttonList.Count, 0f);
			var labelObject = new GameObject("Label");
			labelObject.transform.SetParent(buttonObject.transform, false);
			labelObject.AddComponent<Text>().text = label;
			buttonObject.AddComponent<Button>().onClick.AddListener(() => onClick());
			this.buttonList.Add(buttonObject);
		}
	}
}
