/*
 * A purchase confirmation dialog. Show finds the product for the shop entry, fills the name, count
 * and price from its first item, and shows either the gem or the coin icon. It stores both
 * callbacks and opens the dialog; each button hides it and runs its callback.
 */
using System;
using Client.Framework.Behaviours.UI.Dialog;
using Client.Framework.Core;
using Client.Framework.Dao;
using Client.Game.Controller.Items;
using Client.Game.Model;
using Client.Game.Model.Master;
using UnityEngine;
using UnityEngine.UI;

namespace Client.Game.View.UI
{
	/// <summary>
	/// ショップの購入確認ダイアログです。
	/// </summary>
	public class ShopConfirmDialog : AnimationDialog
	{
		[SerializeField] Text nameText = default;
		[SerializeField] Text countText = default;
		[SerializeField] Text priceText = default;
		[SerializeField] GameObject gemIcon = default;
		[SerializeField] GameObject coinIcon = default;

		private Action onDecide = () => {};
		private Action onCancel = () => {};

		public void Show(ShopModel model, Action onDecide, Action onCancel)
		{
			// Needs a product with at least one item entry, because only the first entry is read.
			var product = Singleton<ProductController>.Instance.Get(model.productId);
			var isGem = model.GetShopType() == ShopModel.ShopType.GemShop;
			// 商品名が無ければアイテム名（ショップの一覧と同じ）
			var item = GameSingleton<MasterManager>.Instance.Get<ItemMaster>().Get(product.itemDataList[0].itemId);
			this.nameText.text = string.IsNullOrEmpty(product.name) ? item.name : product.name;
			this.countText.text = "x" + product.itemDataList[0].count;
			// Only the price for the shop type is shown: a GemShop entry with gem 50 and coin 0
			// shows 50.
			this.priceText.text = (isGem ? model.gem : model.coin).ToString();
			this.gemIcon.SetActive(isGem);
			this.coinIcon.SetActive(!isGem);
			this.onDecide = onDecide;
			this.onCancel = onCancel;
			base.Show();
		}

		public void OnClickDecide()
		{
			this.Hide(this.onDecide);
		}

		public void OnClickCancel()
		{
			this.Hide(this.onCancel);
		}
	}
}
