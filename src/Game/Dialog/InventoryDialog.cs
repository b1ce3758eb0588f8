/*
 * Lists the player's inventory items on two tabs, not yet received and received, and lets the
 * player receive one item or all of them after a yes/no confirmation. Every tab switch or receive
 * rebuilds the whole list from ItemInventory, so the buttons follow its current state. Show always
 * opens on the not-received tab.
 */
using Client.Framework.Behaviours.UI.Dialog;
using Client.Framework.Behaviours.UI;
using Client.Framework.Core;
using Client.Framework.Dao;
using Client.Framework.Scene;
using Client.Framework.UI.Dialog;
using Client.Framework.Pools;
using Client.Framework.Localization;
using Client.Game.Scene;
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using Client.Game.View.UI;
using Client.Game.Model.Master;
using Client.Game.Model;
using Client.Game.Controller.Items;

namespace Client.Game.Dialog
{
	public class InventoryDialog : AnimationDialog
	{
		[SerializeField] ScrollRect scroll = default;
		[SerializeField] GameObject scrollRoot = default;
		[SerializeField] ButtonObserver allAcceptButton = default;
		[SerializeField] TabButton nonRevievedTab = default;
		[SerializeField] TabButton recievedTab = default;
		[SerializeField] GameObject InventoryNonRecievedButtonPrefab = default;
		[SerializeField] GameObject InventoryRecievedButtonPrefab = default;
		
		private Action<string> onSelected = (string a) => {};
		private Action onCancel = () => {};
		private List<ItemInventoryModel> recievedList;
		private List<ItemInventoryModel> nonRecievedList;
		private DispType dispType;
		
		private bool initalize;
		private enum DispType
		{
			NonRecieve,
			Recieved
		}
		
		List<InventoryButtonList> inventoryButtonList = new List<InventoryButtonList>();
		public override void Show(Action onClosed)
		{
			
			OnClickNonRecieveTab();
			base.Show(onClosed);
		}

		/// <summary>
		/// Hands the previous buttons to the pool's DestroyPool, then creates one button per entry
		/// in the active tab's list, using that tab's prefab. Each button's index is its position
		/// in that list, and OnClickButtons later passes this index to Recieve.
		/// </summary>
		void CreateButtonList()
		{
			foreach(var bt in inventoryButtonList)
			{
				SceneSingleton<ObjectPool>.Instance.DestroyPool(bt.gameObject);
			}
			inventoryButtonList.Clear();
			var list = dispType == DispType.NonRecieve ? ItemInventory.Instance.GetItemInventryList() : ItemInventory.Instance.GetRecievedInventryList();
			var master = GameSingleton<MasterManager>.Instance.Get<ItemMaster>();
			for(int i = 0;i < list.Count;i++)
			{
				var model = list[i];
				var item = SceneSingleton<ObjectPool>.Instance.CreateGameObject<InventoryButtonList>(dispType == DispType.NonRecieve ?
					InventoryNonRecievedButtonPrefab : InventoryRecievedButtonPrefab);
				item.cachedTransform.SetParent(scrollRoot.transform);
				item.InitializeTransform();
				item.name = "InventoryButton" + i.ToString();
				// Received entries show their creation time. Unreceived entries show a days-left
				// label only when periodDay is above zero, and nothing otherwise.
				var period = model.createdAt;
				if(dispType == DispType.NonRecieve)
				{
					period = string.Empty;
					if(model.periodDay > 0)
					{
						period = string.Format("あと{0}日",model.periodDay);
					}
				}
				var master_item = master.Get(model.itemId);
				item.SetIndex(i);
				item.SetText(master_item.name,model.count,model.comment,period);
				item.SetSprite(GameSingleton<ItemThumbnailController>.Instance.GetItemThumbnail(model.itemId));
				item.onClicked = OnClickButtons;
				inventoryButtonList.Add(item);
			}
			// Receive-all is offered only when the list has entries.
			allAcceptButton.SetActive(list.Count > 0);
		}
		
		public void OnClickCancel()
		{
			Hide(onCancel);
		}

		public void OnClickAllRecieve()
		{
			if(SceneSingleton<DialogManager>.Instance.IsActive())
			{
				return;
			}
			SceneSingleton<DialogManager>.Instance.ShowYesNoDialog("全受取","全てのアイテムを受け取ますか？", (int result)=>{
				if(result == 1)
				{
					// The list is rebuilt so the buttons reflect the inventory after everything is
					// received.
					ItemInventory.Instance.AllRecieve();
					CreateButtonList();
					SceneSingleton<DialogManager>.Instance.ShowOkDialog("受取完了","全てのアイテムを受け取りました", () => {});
				}
			});
		}

		public void OnClickNonRecieveTab()
		{
			nonRevievedTab.SetActive(true);
			recievedTab.SetActive(false);
			dispType = DispType.NonRecieve;
			CreateButtonList();
		}

		public void OnClickRecievedTab()
		{
			nonRevievedTab.SetActive(false);
			recievedTab.SetActive(true);
			dispType = DispType.Recieved;
			CreateButtonList();
			// Turned off after the rebuild, because CreateButtonList would enable it for any
			// non-empty received list.
			allAcceptButton.SetActive(false);
		}

		/// <summary>
		/// The index and text come from the clicked button. After a yes answer the item is received
		/// and the list is rebuilt from the changed inventory.
		/// </summary>
		public void OnClickButtons(int index,string text)
		{
			if(SceneSingleton<DialogManager>.Instance.IsActive())
			{
				return;
			}
			SceneSingleton<DialogManager>.Instance.ShowYesNoDialog("受取確認", string.Format("{0}を受取ますか?",text), (int result)=>{
				if(result == 1)
				{
					ItemInventory.Instance.Recieve(index,true);
					CreateButtonList();
					SceneSingleton<DialogManager>.Instance.ShowOkDialog("受取完了",string.Format("{0}を受け取りました",text), () => {});
				}
			});
		}
	}
}
