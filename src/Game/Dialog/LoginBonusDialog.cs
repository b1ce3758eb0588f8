/*
 * Fills the login bonus slots with thumbnails for the entries of the given bonus id, then shows
 * the dialog.
 */
using Client.Framework.Behaviours.UI.Dialog;
using Client.Framework.Core;
using Client.Framework.Dao;
using Client.Framework.Localization;
using Client.Framework.Behaviours.UI;
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using Client.Game.Model.Master;
using Client.Game.Model;
using Client.Game.Controller.Items;

namespace Client.Game.Dialog
{
	public class LoginBonusDialog : AnimationDialog
	{
		[SerializeField] List<Image> loginBonusImageList = default;
		[SerializeField] List<Image> loginBonusGettedIconList = default;
		[SerializeField] Text nextComment = default;

		private bool initalize;
		
		private Action<string> onSelected = (string a) => {};
		private Action onCancel = () => {};

		/// <summary>
		/// Slot i gets entry i's image, so loginBonusImageList must have at least as many images as
		/// the bonus has entries.
		/// </summary>
		public void Show(int bonusId,int currentDay,Action onClosed)
		{
			var loginBonusmaster = GameSingleton<MasterManager>.Instance.Get<LoginBonusMaster>();
			var masterList = loginBonusmaster.GetList(bonusId);
			for(int i = 0;i < masterList.Count;i++)
			{
				var bonusMaster = masterList[i];
				var product = Singleton<ProductController>.Instance.Get(bonusMaster.productId);
				// A product without its own thumbnail uses the thumbnail of its first item, so
				// such a product needs at least one item.
				if(string.IsNullOrEmpty(product.thumbnail))
				{
					loginBonusImageList[i].sprite = GameSingleton<ItemThumbnailController>.Instance.GetItemThumbnail(product.itemDataList[0].itemId);
				}
				else
				{
					loginBonusImageList[i].sprite = GameSingleton<ItemThumbnailController>.Instance.GetProductThumbnail(product.productId);
				}
			}
			
			
			CreateShopLoginBonusList();
			base.Show(onClosed);
		}

		private void CreateShopLoginBonusList()
		{
			
		}
		
		public void OnClickClose()
		{
			Close();
		}
	}
}
