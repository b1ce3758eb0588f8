/*
 * Shows a shop dialog that lists products for one currency, gems or coins. A purchase goes through
 * a balance check, a confirmation dialog and a completion dialog. Show refreshes the balance
 * labels and opens the gem tab. Each tab click rebuilds the button list from the shop master,
 * filtering by currency, nonzero price, day of week and today's purchase count. Every handler
 * shares the openDialog flag: it is set while any child dialog is open and cleared only from that
 * dialog's close callback, so tab, buy and item clicks are ignored in between.
 */
using Client.Framework.Behaviours.UI;
using Client.Framework.Behaviours.UI.Dialog;
using Client.Framework.Core;
using Client.Framework.Dao;
using Client.Framework.Pools;
using Client.Framework.Server;
using Client.Framework.Sounds;
using Client.Framework.UI.Dialog;
using Client.Game.Controller.Items;
using Client.Game.Model;
using Client.Game.Model.Master;
using System;
using Client.Game.View.UI;
using UnityEngine.UI;
using Client.Framework.Localization;
using Client.Framework.Behaviours;
using UnityEngine;
using System.Collections.Generic;
using Client.Game.Controller;

namespace Client.Game.Dialog
{
	public class ShopDialog : AnimationDialog
	{
		[SerializeField]
		private ShopConfirmDialog shopConfirmDialog;

		[SerializeField]
		private ScrollRect scroll;

		[SerializeField]
		private GameObject scrollRoot;

		[SerializeField]
		private Text gemText;

		[SerializeField]
		private Text coinText;

		[SerializeField]
		private TabButton gemShopTab;

		[SerializeField]
		private TabButton coinShopTab;

		// Scroll Area
		[SerializeField]
		private GameObject shopItemButtonPrefab;
		private List<ProductModel> productList;
		/// <summary>
		/// Selects which currency's products the list shows and which balance a purchase is checked
		/// against and deducted from; it starts on the gem shop.
		/// </summary>
		private ShopModel.ShopType currentShopType = ShopModel.ShopType.GemShop;
		/// <summary>
		/// Filled on every list rebuild and read by OnClickButtons to resolve a clicked shop id, so
		/// the list must have been built once before item clicks arrive.
		/// </summary>
		private ShopMaster master;
		private Action<string> onSelected = (a) => { };
		private Action onCancel = () => { };
		/// <summary>
		/// Buttons currently shown; they are handed back to the object pool at the start of each
		/// rebuild.
		/// </summary>
		private List<ShopItemButton> shopItemButtonList = new List<ShopItemButton>();
		private bool initalize = false;
		/// <summary>
		/// True while a confirmation, message or purchaser dialog opened from this shop is showing;
		/// each handler returns early while it is set.
		/// </summary>
		private bool openDialog = false;

		public override void Show(Action onClosed)
		{
			_UpdateMoney();
			// Cleared before switching tabs because OnClickGemShopTab does nothing while the flag
			// is set, which would leave the previous list in place.
			this.openDialog = false;
			this.OnClickGemShopTab();
			base.Show(onClosed);
		}

		private void _UpdateMoney()
		{
			this.gemText.text = GameSingleton<GemManager>.Instance.Gems.ToString();
			this.coinText.text = GameSingleton<CoinManager>.Instance.Coins.ToString();
		}

		/// <summary>
		/// Rebuilds the product buttons for currentShopType: it returns the old buttons to the
		/// pool, then walks every shop master entry in order and creates a pooled button for each
		/// entry that passes the filters below.
		/// </summary>
		private void CreateShopItemButtonList()
		{
			foreach (var shopItemButton in this.shopItemButtonList)
			{
				SceneSingleton<ObjectPool>.Instance.DestroyPool(shopItemButton.gameObject);
			}
			this.shopItemButtonList.Clear();
			this.master = GameSingleton<MasterManager>.Instance.Get<ShopMaster>();
			var shopList = this.master.allList;
			var productMaster = GameSingleton<MasterManager>.Instance.Get<ProductMaster>();
			var itemMaster = GameSingleton<MasterManager>.Instance.Get<ItemMaster>();
			for (var i = 0; i < shopList.Count; i++)
			{
				var shopModel = shopList[i];

				// ショップのタイプが合わなければスルー
				if (this.currentShopType != shopModel.GetShopType())
				{
					continue;
				}

				// 購入金額が0の時はスルー
				if (this.currentShopType == ShopModel.ShopType.GemShop && shopModel.gem == 0)
				{
					continue;
				}
				if (this.currentShopType == ShopModel.ShopType.CoinShop && shopModel.coin == 0)
				{
					continue;
				}

				// day属性が曜日として現在時刻と異なればスルー
				if (_IsSetDay(shopModel.dayOfWeek) && false == DateTimeEx.IsDayOfWeek(shopModel.dayOfWeek))
				{
					continue;
				}

				// The product's first item supplies the fallback name, thumbnail and description,
				// so every listed product needs at least one entry in itemDataList.
				var productModel = Singleton<ProductController>.Instance.Get(shopModel.productId);
				// 購入アイテムの流用
				var itemModel = itemMaster.Get(productModel.itemDataList[0].itemId);
				// count is the daily purchase limit: with a limit of 3, an entry bought 3 times
				// today is hidden (3 <= 3), while 2 purchases leave it listed.
				var buyCount = shopModel.count;

				// 本日の購入数が上限に達していればスルー
				if (buyCount <= Singleton<ProductController>.Instance.GetTodayBuyCount(shopModel.productId))
				{
					continue;
				}
				var shopItemButton = SceneSingleton<ObjectPool>.Instance.CreateGameObject<ShopItemButton>(this.shopItemButtonPrefab);
				shopItemButton.cachedTransform.SetParent(this.scrollRoot.transform);
				shopItemButton.InitializeTransform();
				// The suffix is the master index i, not the position in the list, so skipped
				// entries leave gaps in the numbering.
				shopItemButton.name = "ShopItemButton" + i;
				shopItemButton.SetIndex(shopModel.id);
				Sprite sprite = null;
				// A product with its own thumbnail name uses the product sprite; otherwise the
				// first item's sprite is shown.
				if (!string.IsNullOrEmpty(productModel.thumbnail))
				{
					sprite = GameSingleton<ItemThumbnailController>.Instance.GetProductThumbnail(shopModel.productId);
				}
				else
				{
					sprite = GameSingleton<ItemThumbnailController>.Instance.GetItemThumbnail(itemModel.id);
				}

				// For the name the product wins over the item, while for the description below the
				// item comment wins over the product comment.
				var itemName = productModel.name;
				if (string.IsNullOrEmpty(itemName))
				{
					itemName = itemModel.name;
				}

				var comment = itemModel.comment;
				if (string.IsNullOrEmpty(comment))
				{
					comment = productModel.comment;
				}

				// Marks entries sold on every day; only the exact spellings "all" and "All" count,
				// so an empty dayOfWeek, which _IsSetDay also treats as every day, is passed as
				// false.
				var isAllToDay = false;

				if (shopModel.dayOfWeek == "all" || shopModel.dayOfWeek == "All")
				{
					isAllToDay = true;
				}
				// OnClickButtons, registered here as the click handler, resolves its argument as a
				// shop id in the master.
				shopItemButton.onClicked = OnClickButtons;
				shopItemButton.SetSprite(sprite);
				shopItemButton.SetText(
					itemName,
					 productModel.itemDataList[0].count,
					 buyCount,
					 comment,
					 isAllToDay
				);
				// Only one price is set, chosen by the entry's own type, which matches
				// currentShopType after the type filter above.
				if (shopModel.GetShopType() == ShopModel.ShopType.CoinShop)
				{
					shopItemButton.SetCoinPrice(shopModel.coin);
				}
				else
				{
					shopItemButton.SetGemPrice(shopModel.gem);
				}
				this.shopItemButtonList.Add(shopItemButton);
			}
		}

		/// <summary>
		/// Returns true only when the string names a specific day: null, empty, "all" and "All"
		/// mean no day restriction, so such entries skip the DateTimeEx check.
		/// </summary>
		private bool _IsSetDay(string day)
		{
			if (string.IsNullOrEmpty(day))
			{
				return false;
			}
			if (day == "all" || day == "All")
			{
				return false;
			}
			return true;
		}

		public void OnClickCancel()
		{
			this.Hide(this.onCancel);
		}

		/// <summary>
		/// Switches to the gem tab and rebuilds the list, and is ignored while a child dialog is
		/// open; OnClickCoinShopTab mirrors it for coins.
		/// </summary>
		public void OnClickGemShopTab()
		{
			if (this.openDialog)
			{
				return;
			}
			this.gemShopTab.SetActive(true);
			this.coinShopTab.SetActive(false);
			this.currentShopType  = ShopModel.ShopType.GemShop;
			this.CreateShopItemButtonList();
		}

		public void OnClickCoinShopTab()
		{
			if (this.openDialog)
			{
				return;
			}
			this.gemShopTab.SetActive(false);
			this.coinShopTab.SetActive(true);
			this.currentShopType  = ShopModel.ShopType.CoinShop;
			this.CreateShopItemButtonList();
		}

		/// <summary>
		/// Opens the purchaser's item dialog and blocks the shop's other handlers until that
		/// dialog's close callback runs.
		/// </summary>
		public void OnClickBuyButton()
		{
			if (this.openDialog)
			{
				return;
			}
			this.openDialog = true;
			SceneSingleton<PurchaserController>.Instance.ShowItemDialog(() => {
				this.openDialog = false;
			});
		}

		/// <summary>
		/// Handles a product button click: it checks the balance for the current currency, then
		/// shows the confirmation dialog and, on confirm, records the purchase, deducts the price
		/// and refreshes the labels and the list.
		/// </summary>
		public void OnClickButtons(int shopId)
		{
			Debug.Log("Click :" + shopId);
			if (this.openDialog)
			{
				return;
			}
			// A price equal to the balance is allowed: with 100 gems, a 100-gem entry passes the
			// check and a 120-gem entry shows the error dialog.
			var model = this.master.Get(shopId);

			// ジェムショップ
			if (this.currentShopType == ShopModel.ShopType.GemShop)
			{
				// お金が足りなければ購入できない旨を表示
				if (model.gem > GemManager.Instance.Gems)
				{
					this.openDialog = true;
					DialogManager.Instance.ShowOkDialog("購入できません", "ジェムが足りません", () =>
					{
						this.openDialog = false;
					});
					return;
				}
			}
			// コインショップ
			else 
			{
				// お金が足りなければ購入できない旨を表示
				if (model.coin > CoinManager.Instance.Coins)
				{
					this.openDialog = true;
					DialogManager.Instance.ShowOkDialog("購入できません", "コインが足りません", () =>
					{
						this.openDialog = false;
					});
					return;
				}
			}

			// Stays set through the confirmation and, after a purchase, through the completion
			// dialog; only the cancel callback or the completion dialog's close clears it.
			this.openDialog = true;

			this.shopConfirmDialog.Show(model, () => {
				Singleton<ProductController>.Instance.Buy(model.productId);
				if (this.currentShopType == ShopModel.ShopType.GemShop)
				{
					GemManager.Instance.Add(-model.gem, true, true);
				}
				else
				{
					CoinManager.Instance.Add(-model.coin, false);
				}
				this._UpdateMoney();
				// Rebuilt after the purchase so the daily-limit filter is applied again.
				this.CreateShopItemButtonList();
				DialogManager.Instance.ShowOkDialog("購入完了", "購入が完了しました", () => {
						this.openDialog = false;
				});
			}, () => {
				this.openDialog = false;
			});
		}
	}
}
