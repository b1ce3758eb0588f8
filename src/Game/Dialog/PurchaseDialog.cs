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
		private Action<string> onBuy = (a) => { };
		private Action onRestore = () => { };
		private Action onClosed = () => { };

		public void Show(Product[] products, Action<string> onBuy, Action onRestore, Action onClosed)
		{
			this.onBuy = onBuy;
			this.onRestore = onRestore;
			this.onClosed = onClosed;
			foreach (var button in this.buttonList)
			{
				Destroy(button);
			}
			this.buttonList.Clear();
			foreach (var product in products)
			{
				string id = product.definition.id;
				this._CreateButton((product.metadata.localizedTitle + " " + product.metadata.localizedPriceString).Trim(), () => this.onBuy(id));
			}
			this._CreateButton(GameSingleton<LocalizeManager>.Instance.GetText("PURCHASE_DIALOG_BTN_RESTORE"), this.OnClickRestore);
			this._CreateButton(GameSingleton<LocalizeManager>.Instance.GetText("DIALOG_CANCEL"), this.OnClickClose);
			base.Show();
		}

		public void OnClickRestore()
		{
			this.onRestore();
		}

		public void OnClickClose()
		{
			this.Hide(this.onClosed);
		}

		/// <summary>A row: a Button whose child Text is the label.</summary>
		private void _CreateButton(string label, Action onClick)
		{
			var buttonObject = new GameObject("Button" + this.buttonList.Count);
			buttonObject.transform.SetParent(this.transform, false);
			buttonObject.transform.localPosition = new Vector3(0f, 200f - 100f * this.buttonList.Count, 0f);
			var labelObject = new GameObject("Label");
			labelObject.transform.SetParent(buttonObject.transform, false);
			labelObject.AddComponent<Text>().text = label;
			buttonObject.AddComponent<Button>().onClick.AddListener(() => onClick());
			this.buttonList.Add(buttonObject);
		}
	}
}
