using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Client.Framework.Core;
using Client.Framework.UI.Dialog;
using Client.Game.Dialog;

namespace Client.Game.Controller
{
    /// <summary>
    /// 課金管理: opens the store with the products, shows them in the PurchaseDialog and reports each paid
    /// product (and each restore, as a pseudo id) through onBuySuccess.
    /// </summary>
    public class PurchaserController : SceneSingleton<PurchaserController>, IStoreListener
    {
        /// <summary>課金商品</summary>
        public class ItemData
        {
            public string id;
            public ProductType type;
            /// <summary>Speed tickets a consumable gives</summary>
            public int count;
        }

        private const string IdPrefix = "com.obvotix.infection.";

        private static readonly List<ItemData> itemDataList = new List<ItemData>
        {
            new ItemData { id = IdPrefix + "removead", type = ProductType.NonConsumable },
            new ItemData { id = IdPrefix + "ticket5", type = ProductType.Consumable, count = 5 },
            new ItemData { id = IdPrefix + "ticket20", type = ProductType.Consumable, count = 20 },
        };

        /// <summary>買い切り商品。The first one removes the ads.</summary>
        public static readonly List<string> NonConsumableItemList = itemDataList.Where(item => item.type == ProductType.NonConsumable).Select(item => item.id).ToList();

        /// <summary>入金通知</summary>
        public Action<string> onBuySuccess = (key) => { };

        private IStoreController controller;
        private IExtensionProvider extensions;

        /// <summary>購入ダイアログ (the scene's own, when it holds one)</summary>
        public PurchaseDialog purchaseDialog;

        void Awake()
        {
            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            foreach (var item in itemDataList)
            {
                builder.AddProduct(item.id, item.type);
            }
            UnityPurchasing.Initialize(this, builder);
        }

        /// <summary>商品情報</summary>
        public ItemData GetItemData(string key)
        {
            return itemDataList.Find(item => item.id == key);
        }

        /// <summary>購入ダイアログ表示 (without the scene's own, one is made under this controller, so it goes with the scene)</summary>
        public void ShowItemDialog(Action onClosed)
        {
            if (this.purchaseDialog == null)
            {
                this.purchaseDialog = new GameObject("PurchaseDialog").AddComponent<PurchaseDialog>();
                this.purchaseDialog.transform.SetParent(this.transform, false);
            }
            this.purchaseDialog.Show(this.controller.products.all, this._Buy, this._Restore, onClosed);
        }

        private void _Buy(string id)
        {
            this.controller.InitiatePurchase(id);
        }

        private void _Restore()
        {
            this.extensions.GetExtension<IAppleExtensions>().RestoreTransactions(result => this.onBuySuccess(IdPrefix + (result ? "restore.success" : "restore.failed")));
        }

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            this.controller = controller;
            this.extensions = extensions;
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            Debug.Log("PurchaserController.OnInitializeFailed:" + error);
        }

        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            this.onBuySuccess(e.purchasedProduct.definition.id);
            return PurchaseProcessingResult.Complete;
        }

        /// <summary>購入失敗: the store's reason is shown as it is.</summary>
        public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
        {
            SceneSingleton<DialogManager>.Instance.ShowOkDialog(string.Empty, failureReason.ToString(), () => { });
        }
    }
}
