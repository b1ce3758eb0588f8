/*
 * Drives the in-game pause menu. Opening it hides the game canvas, and its buttons retry the
 * stage, go to stage select, toggle the blood effect, step BGM and SE volume, reset a count, or
 * close the menu. Button indexes and the buttonList labels both follow ButtonType order, and
 * changes reach listeners through onClicked as State values. Labels are refreshed from the saved
 * blood setting and the SoundManager volumes on Start and each time the menu opens.
 */
using UnityEngine;
using UnityEngine.UI;
using Client.Framework.Behaviours;
using System;
using System.Collections.Generic;
using Client.Framework.Core;
using Client.Game.Model;
using Client.Game.Model.Master;
using Client.Framework.Dao;
using Client.Framework.Localization;
using Client.Framework.Pools;
using Client.Framework.UI.Dialog;
using Client.Game.View.Dialog;
using Client.Framework.Server;
using Client.Framework.Sounds;
using Client.Framework.Ad;
using Client.Game;
using Client.Game.Controller.Items;
using Client.Game.Controller.Dungeon;
using Client.Framework.Scene;
using Client.Framework.Vender;

namespace Client
{
	public class MenuContainer : SystemBehaviour
	{
		/// <summary>
		/// Values sent through onClicked: Open (0) when the menu opens, Close when it is dismissed,
		/// and ZeroReset just before Close once the reset is confirmed.
		/// </summary>
		public enum State
		{
			Open,
			Close,
			ZeroReset
		}

		/// <summary>
		/// Button indexes passed to OnClick and used as buttonList positions, so the Blood, BGM and
		/// SE labels must sit at positions 2, 3 and 4; Damy has no branch, and a click with it does
		/// nothing.
		/// </summary>
		public enum ButtonType
		{
			Retry,
			StageSelect,
			Blood,
			BGM,
			SE,
			Zero,
			Damy,
			Cancel
		}

		[SerializeField]
		private string TouchSE = "click";

		[SerializeField]
		private List<Text> buttonList;

		[SerializeField]
		private GameObject menuRoot;

		[HideInInspector]
		public Action<int> onClicked = (a) => { };

		/// <summary>
		/// Must be assigned before a Blood click, which pushes the new setting to it.
		/// </summary>
		[HideInInspector]
		public RouteController routeController;

		/// <summary>
		/// Toggled opposite to menuRoot so the game UI is hidden while the menu shows; it must be
		/// assigned before the menu opens.
		/// </summary>
		[HideInInspector]
		public GameObject gameCanvas;

		public bool IsActive()
		{
			return this.menuRoot.activeSelf;
		}

		private void Start()
		{
			this._UpdateBlood(PlayerPrefsEx.GetInt(GameConfig.SaveKey.BloodEffectOff.ToString(), 0));
			this._UpdateSound("BGM", (int)ButtonType.BGM, GameSingleton<SoundManager>.Instance.volume.BGM);
			this._UpdateSound("SE", (int)ButtonType.SE, GameSingleton<SoundManager>.Instance.volume.SE);
		}

		public void OnMenuButton()
		{
			this.menuRoot.SetActive(true);
			this.gameCanvas.SetActive(false);
			// Reports State.Open, whose value is 0.
			this.onClicked.Invoke(0);
			this._UpdateBlood(PlayerPrefsEx.GetInt(GameConfig.SaveKey.BloodEffectOff.ToString(), 0));
			this._UpdateSound("BGM", (int)ButtonType.BGM, GameSingleton<SoundManager>.Instance.volume.BGM);
			this._UpdateSound("SE", (int)ButtonType.SE, GameSingleton<SoundManager>.Instance.volume.SE);
		}

		/// <summary>
		/// Dispatches a menu button by its ButtonType index; scene changes and the count reset wait
		/// for a yes/no dialog, where result 1 confirms.
		/// </summary>
		public void OnClick(int index)
		{
			if (index == (int)ButtonType.Retry)
			{
				GameSingleton<SoundManager>.Instance.PlaySE(this.TouchSE, 3);
				SceneSingleton<DialogManager>.Instance.ShowYesNoDialog(
					string.Empty, GameSingleton<LocalizeManager>.Instance.GetText("MAIN_DIALOG_RETRY"), 
					(result) =>
				{
					// もう一回挑戦
					if (result == 1)
					{
						// Recording is stopped before the scene load in both the retry and stage
						// select paths.
						SceneSingleton<RecordManager>.Instance.Stop();
						GameSingleton<SceneManager>.Instance.Load("ZombieScene", 0.5f, "ColorFadeTransition");
					}
				});
			}
			else if (index == (int)ButtonType.StageSelect)
			{
				GameSingleton<SoundManager>.Instance.PlaySE(this.TouchSE, 3);
				SceneSingleton<DialogManager>.Instance.ShowYesNoDialog(
					string.Empty, GameSingleton<LocalizeManager>.Instance.GetText("MAIN_DIALOG_TO_STAGE_SELECT"), (result) =>
				{
					if (result == 1)
					{
						// The stage select load runs from the interstitial ad's callback, so it
						// happens only after the ad step finishes.
						GameSingleton<AdMob>.Instance.ShowInterstitial(() =>
						{
							SceneSingleton<RecordManager>.Instance.Stop();
							GameSingleton<SceneManager>.Instance.Load("StageSelectScene", 0.5f, "ColorFadeTransition");
						});
					}
				});
			}
			else if (index == (int)ButtonType.Blood)
			{
				GameSingleton<SoundManager>.Instance.PlaySE(this.TouchSE, 3);
				// The stored flag is 1 when the effect is off; toggling writes 0 or 1, and
				// SetBloodEffect receives true when the effect is on.
				var bloodOff = PlayerPrefsEx.GetInt(GameConfig.SaveKey.BloodEffectOff.ToString(), 0);
				if (bloodOff == 0)
				{
					bloodOff = 1;
				}
				else 
				{
					bloodOff = 0;
				}

				PlayerPrefsEx.SetInt(GameConfig.SaveKey.BloodEffectOff.ToString(), bloodOff, true);
				this._UpdateBlood(bloodOff);
				this.routeController.SetBloodEffect(bloodOff == 0);
			}
			else if (index == (int)ButtonType.BGM)
			{
				// Volume cycles in 0.25 steps: 0, 0.25, 0.5, 0.75, 1.0, then 1.25 exceeds 1 and
				// wraps to 0. Since 0.25 is exact in binary, 1.0 is reached exactly; a stored 0.3
				// would go 0.55, 0.8, 1.05 and then 0.
				GameSingleton<SoundManager>.Instance.volume.BGM += 0.25f;
				if (GameSingleton<SoundManager>.Instance.volume.BGM > 1.0f)
				{
					GameSingleton<SoundManager>.Instance.volume.BGM = 0.0f;
				}
				GameSingleton<SoundManager>.Instance.PlaySE(this.TouchSE, 3);
				this._UpdateSound("BGM", (int)ButtonType.BGM, GameSingleton<SoundManager>.Instance.volume.BGM);
			}
			else if (index == (int)ButtonType.SE)
			{
				// Same cycle for sound effects; the click sound plays after the new volume is set.
				GameSingleton<SoundManager>.Instance.volume.SE += 0.25f;
				if (GameSingleton<SoundManager>.Instance.volume.SE > 1.0f)
				{
					GameSingleton<SoundManager>.Instance.volume.SE = 0.0f;
				}
				GameSingleton<SoundManager>.Instance.PlaySE(this.TouchSE, 3);
				this._UpdateSound("SE", (int)ButtonType.SE, GameSingleton<SoundManager>.Instance.volume.SE);
			}
			else if (index == (int)ButtonType.Zero)
			{
				GameSingleton<SoundManager>.Instance.PlaySE(this.TouchSE, 3);
				SceneSingleton<DialogManager>.Instance.ShowYesNoDialog(
					string.Empty, GameSingleton<LocalizeManager>.Instance.GetText("MAIN_DIALOG_COUNT0"), (result) =>
				{
					if (result == 1)
					{
						// Listeners see ZeroReset, then Close from the cancel path, which also
						// hides the menu and plays the click sound.
						this.onClicked.Invoke((int)MenuContainer.State.ZeroReset);
						this.OnClick((int)ButtonType.Cancel);
					}
				});
			}
			else if (index == (int)ButtonType.Cancel)
			{
				GameSingleton<SoundManager>.Instance.PlaySE(this.TouchSE, 3);
				this.menuRoot.SetActive(false);
				this.gameCanvas.SetActive(true);
				this.onClicked.Invoke((int)MenuContainer.State.Close);
			}
		}

		/// <summary>
		/// Writes "name: N%" into the label at the given index, so 0.75 becomes "BGM: 75%" and
		/// exactly 0 shows "BGM: OFF"; the cast truncates, so 0.555 would read 55%.
		/// </summary>
		public void _UpdateSound(string name, int index, float volume)
		{
			// e.g BGM: OFF, BGM: 25, BGM: 50, BGM:75, BGM : 100 (OFFがないと実質４段階)
			var volumeText = string.Format("{0}%", (int)(volume * 100));
			if (volume == 0.0f)
			{
				volumeText = "OFF";
			}
            buttonList[index].text = string.Format("{0}: {1}", name, volumeText);
		}

		/// <summary>
		/// Passes "ON" when the flag is 0 and "OFF" otherwise into the localized
		/// STAGE_SELECT_MENU_BLOOD text shown on the Blood label.
		/// </summary>
		public void _UpdateBlood(int bloodoff)
		{
			var text = string.Format(GameSingleton<LocalizeManager>.Instance.GetText("STAGE_SELECT_MENU_BLOOD", bloodoff == 0 ? "ON" : "OFF"));
            buttonList[(int)ButtonType.Blood].text = text;
		}
	}
}
