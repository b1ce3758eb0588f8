/*
 * Shows a scrollable shop of cube items taken from master data, where the player spends saved
 * points to buy items and picks one as the selected background sheet. Show reads the point total
 * and runs a one-time setup that loads every item's sprite sheet, then builds one button per
 * model. Purchases, points and the current selection are all kept in PlayerPrefsEx keys. After a
 * purchase, Update counts the displayed total down to the new value one step per frame.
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
using Client.Game.View.UI;
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using Client.Game.Model.Master;
using System.Linq;
using Client.Game.Model;
using Client.Game.Controller;
using Client.Game.Controller.Infection;
namespace Client.Game.Dialog
{
	public class CollectionDialog : AnimationDialog
	{
		[SerializeField] ScrollRect scroll = default;
		[SerializeField] GameObject scrollRoot = default;
		[SerializeField] GameObject CubicItemButtonPrefab = default;
		[SerializeField] Sprite defaultSprite = default;
		[SerializeField] Text totalPointText = default;

		
		private const string CubeName = "cube4";
		/// <summary>
		/// Set as soon as setup has been scheduled, so later Show calls reuse the buttons already
		/// built.
		/// </summary>
		private bool initalize;
		private List<CubeItemModel> modelList;
		
		private Action<string> onSelected = (string a) => {};
		private Action onCancel = () => {};

		
		/// <summary>
		/// Id of the button whose frame is lit; _SelectFrame reads it to switch that frame off
		/// before lighting another.
		/// </summary>
		private int currentFrameId;

		/// <summary>
		/// Point total that the on-screen counter moves toward during the buy animation.
		/// </summary>
		private int targetPoint;

		private enum Step
		{
			Idle,
			BuyAnimation
		}
		
		private Step step;

		List<CubicItemButton> buttonList = new List<CubicItemButton>();
		public override void Show(Action onClosed)
		{
			// The displayed text starts at the stored total, because Update later parses it and
			// counts down from there.
			targetPoint = PlayerPrefsEx.GetInt(GameConfig.SaveKey.CurrentPoint.ToString(),0);
			totalPointText.text = targetPoint.ToString();
			_Initialize();
			base.Show(onClosed);
		}

		private void _Initialize()
		{
			if(initalize)
			{
				return;
			}
			var master = GameSingleton<MasterManager>.Instance.Get<CubeItemMaster>();
			modelList = master.allList;
			// Sheets are loaded under the same Sprites/Bg/ prefix that GetSprite uses below, so
			// the two paths must stay in step.
			var sheets = modelList.Select(model  => "Sprites/Bg/" + model.spriteSheetName).ToArray();
			GameSingleton<ResourceManager>.Instance.LoadSpriteSheets(sheets);
			// Buttons are only built inside this callback, once the sheets are loaded; the flag
			// below is set when the callback is registered, not when it runs.
			GameSingleton<ResourceManager>.Instance.ResourcesLoaded(() => {
				foreach(var model in modelList)
				{
					
					var item = SceneSingleton<ObjectPool>.Instance.CreateGameObject<CubicItemButton>(CubicItemButtonPrefab);
					item.cachedTransform.SetParent(scrollRoot.transform);
					item.InitializeTransform();
					var sprite = GameSingleton<ResourceManager>.Instance.GetSprite("Sprites/Bg/" + model.spriteSheetName,CubeName);
					item.Set(model.id,sprite, GameSingleton<LocalizeManager>.Instance.GetText(model.name), model.cost, model.color);
					var state = CubicItemButton.State.UnBuy;
					// A stored value above zero under the bought key plus the model id marks the
					// item as owned.
					if(PlayerPrefsEx.GetInt(GameConfig.SaveKey.BuiedCubeItem.ToString() + model.id.ToString(),0) > 0)
					{
						state = CubicItemButton.State.Buied;
					}
					item.SetState(state);
					item.onSelected = _OnClickButtons;
					buttonList.Add(item);
				}
				_UpdateCost();
				// Restores the last selected id, or 0 when none is stored.
				_SelectFrame(PlayerPrefsEx.GetInt(GameConfig.SaveKey.CurrentBgSheetIndex.ToString(),0));
			});
			initalize = true;
		}

		/// <summary>
		/// Recomputes every button's state from storage: owned, buyable when the cost is at most
		/// the current points, or otherwise not bought. buttonList[i] matches modelList[i] because
		/// both were filled in the same loop. With 50 points, an unowned item costing 50 becomes
		/// buyable and one costing 60 stays unbought.
		/// </summary>
		private void _UpdateCost()
		{
			var totalPoint =  PlayerPrefsEx.GetInt(GameConfig.SaveKey.CurrentPoint.ToString(),0);
			int index = 0;
			foreach(var model in modelList)
			{
				
				var state = CubicItemButton.State.UnBuy;
				if(PlayerPrefsEx.GetInt(GameConfig.SaveKey.BuiedCubeItem.ToString() + model.id.ToString(),0) > 0)
				{
					state = CubicItemButton.State.Buied;
				}
				else if(model.cost <= totalPoint)
				{
					state = CubicItemButton.State.Buiable;
				}
				buttonList[index++].SetState(state);
			}
		}

		
		public void ScrollLock()
		{
			
		}

		public void ScrollUnLock()
		{
			
		}
		


		public void OnClickCancel()
		{
			Close();
		}


		/// <summary>
		/// In BuyAnimation, lowers the shown number by one each frame until it equals targetPoint,
		/// then goes idle. Spending 30 from 120 takes 30 frames to reach 90.
		/// </summary>
		private void Update()
		{
			switch(step)
			{
				case Step.Idle:
				break;
				case Step.BuyAnimation:
					var point = int.Parse(totalPointText.text);
					if(point != targetPoint)
					{
						point--;
						totalPointText.text = point.ToString();
					}
					else
					{
						step = Step.Idle;
					}
				break;
			}
			
		}

		public void TutorialBuy()
		{
			var index = 2;
			PlayerPrefsEx.SetInt(GameConfig.SaveKey.BuiedCubeItem.ToString() + index.ToString(),1);
			_SelectFrame(index);
		}

		/// <summary>
		/// Advances to the next stage and lowers the stored movie interval by one, never below
		/// zero. It then loads ZombieScene with a 0.5 second colour fade.
		/// </summary>
		public void TutorialLoadScene()
		{
			var id = StageInfo.Instance.GetForwordStage();
			StageInfo.Instance.SetCurrentStage(id);
			
			var movieInterval = PlayerPrefsEx.GetInt(GameConfig.SaveKey.MovieInterval.ToString(), 0);
			if(movieInterval > 0)
			{
				PlayerPrefsEx.SetInt(GameConfig.SaveKey.MovieInterval.ToString(), movieInterval - 1);
			}
			GameSingleton<SceneManager>.Instance.Load("ZombieScene",0.5f,"ColorFadeTransition");
		}

		/// <summary>
		/// Returns null when no button has the id.
		/// </summary>
		private CubicItemButton _GetCubeItemButton(int id)
		{
			return buttonList.FirstOrDefault(button => button.id == id);
		}

		/// <summary>
		/// Moves the highlight from the previous button to the one with the given id and stores the
		/// id. An id with no matching button is still stored, but nothing is lit.
		/// </summary>
		private void _SelectFrame(int id)
		{
			var bt = _GetCubeItemButton(currentFrameId);
			if(bt != null)
			{
				bt.FrameActive(false);
			}
			var target = _GetCubeItemButton(id);
			Debug.Log("id:" + id + " / buton:" + target);
			if(target != null)
			{
				target.FrameActive(true);
			}
			currentFrameId = id;
			PlayerPrefsEx.SetInt(GameConfig.SaveKey.CurrentBgSheetIndex.ToString(),id);
		}

		/// <summary>
		/// Ignored while another dialog is open, so confirmations don't stack. An owned item is
		/// simply selected. Otherwise the player is told the item can't be afforded, or is asked to
		/// confirm spending its cost.
		/// </summary>
		private void _OnClickButtons(int id)
		{
			if(SceneSingleton<DialogManager>.Instance.IsActive())
			{
				return;
			}
			var state = PlayerPrefsEx.GetInt(GameConfig.SaveKey.BuiedCubeItem.ToString() + id.ToString(),0);
			if(state == 1)
			{
				_SelectFrame(id);
			}
			else
			{
				var model = modelList.First(m => m.id  == id);
				if(model.cost > PlayerPrefsEx.GetInt(GameConfig.SaveKey.CurrentPoint.ToString(),0))
				{
					SceneSingleton<DialogManager>.Instance.ShowOkDialog(string.Empty, GameSingleton<LocalizeManager>.Instance.GetText("STAGE_SELECT_COLLECT_CANNOT"), () => {});
				}
				else
				{
					SceneSingleton<DialogManager>.Instance.ShowYesNoDialog(string.Empty, GameSingleton<LocalizeManager>.Instance.GetText("STAGE_SELECT_COLLECT_DIALOG_BUY",model.cost), (int result)=>{
						// 1 is the yes answer: mark the item owned, select it, subtract the cost,
						// then read the new total back as the counter's target. States are
						// refreshed because fewer points can make buyable items unaffordable.
						if(result == 1)
						{
							PlayerPrefsEx.SetInt(GameConfig.SaveKey.BuiedCubeItem.ToString() + id.ToString(),1);
							_SelectFrame(id);
							step = Step.BuyAnimation;
							PlayerPrefsEx.AddInt(GameConfig.SaveKey.CurrentPoint.ToString(),-model.cost);
							targetPoint = PlayerPrefsEx.GetInt(GameConfig.SaveKey.CurrentPoint.ToString(),0);
							_UpdateCost();
							SceneSingleton<DialogManager>.Instance.ShowOkDialog(string.Empty, GameSingleton<LocalizeManager>.Instance.GetText("STAGE_SELECT_COLLECT_DIALOG_BUY_RESULT"), () => {});

						}
					});
				}
			}
		}
	}
}
