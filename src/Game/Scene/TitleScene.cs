/*
 * Drives the title screen: pooled boxes scroll toward lower z like a conveyor under a row of dolls
 * walking in place, and a start tap makes the boxes drop rank by rank so the dolls tumble.
 * OnUpdate runs a step machine (0 scroll and wait for start, 1 drop, 4 swap to the opening text, 5
 * wait then load OpeningScene) that shares interval, fallIndex and once with _Fall. Initialize
 * must run first, since it builds the box, height and doll lists that OnUpdate indexes and
 * installs the back-key quit dialog that pauses updates.
 */
using UnityEngine;
using System.Collections.Generic;
using Client.Framework.Core;
using Client.Framework.Scene;
using Client.Framework.Behaviours;
using UnityEngine.UI;
using Client.Framework.Sounds;
using System.Linq;
using Client.Framework.Vender;
using Client.Framework.Ad;
using Client.Framework.UI.Dialog;
using Client.Framework.Pools;
using Client.Framework.Localization;
using Client.Framework.Native;
using Client.Framework.InputDevice;
using Client.Game.Controller.Infection;

namespace Client.Game.Scene
{
	public class TitleScene : SceneBase
	{
		[SerializeField] new Camera camera;
		[SerializeField] GameObject boxPrefab;
		[SerializeField] GameObject dollPrefab;
		[SerializeField] List<Material> materialList;
		[SerializeField] Transform blockRoot;
		[SerializeField] Transform doolRoot;
		[SerializeField] GameObject debugMenuButton;
		[SerializeField] GameObject debugMenu;
		[SerializeField] GameObject startButton;
		[SerializeField] GameObject titleText;
		[SerializeField] GameObject touchText;
		[SerializeField] GameObject openingBg;
		[SerializeField] Text openingText;
		[SerializeField] Text menuLanguage;
		[SerializeField] Text menuBloodText;
		[SerializeField] GameObject menuPresent;
		[SerializeField] GameObject menuDebugReset;

		List<GameObject> whiteBoxList = new List<GameObject>();
		List<GameObject> blackBoxList = new List<GameObject>();
		List<GameObject> whiteDoolList = new List<GameObject>();
		List<GameObject> blackDoolList = new List<GameObject>();
		/// <summary>
		/// One vertical speed per box, indexed by the box's rank in _Fall's z-sorted order rather
		/// than by box; Initialize adds one zero per box so the counts match.
		/// </summary>
		List<float> fallHeightList = new List<float>();
		/// <summary>
		/// Runs parallel to fallDoolList: entry i is the accumulating downward speed of the doll at
		/// the same index, and both are appended together in _Fall.
		/// </summary>
		List<float> fallDollHeightList = new List<float>();
		List<GameObject> fallDoolList = new List<GameObject>();
		/// <summary>
		/// Current phase of OnUpdate's switch; after 5 it becomes 6, which matches no case, so
		/// nothing more runs while OpeningScene loads.
		/// </summary>
		int step = 0;
		float addSpeed = 1.0f;

		/// <summary>
		/// Seconds accumulator used by two phases: _Fall's 0.25 s drop timer and step 5's 3 s wait;
		/// step 4 zeroes it before step 5.
		/// </summary>
		float interval;
		/// <summary>
		/// Rank in the z-sorted box list up to which boxes are falling; it is incremented before
		/// first use, so the first drop tick sets it to 1, and it is clamped to the last rank.
		/// </summary>
		int fallIndex;
		float targetInterval;
		/// <summary>
		/// Set when the dropping front first reaches z 0, so the BGM stop and scene transition in
		/// _Fall fire a single time and steps 1 and 2 know to move on.
		/// </summary>
		bool once = false;
		/// <summary>
		/// True while the back-key quit dialog is open; OnUpdate returns at once so nothing scrolls
		/// or reacts behind it.
		/// </summary>
		bool pause;
		int movie;
		/// <summary>
		/// Read only in step 0 and never cleared there, so a tap made while the debug menu or a
		/// dialog blocks step 0 still starts the game once they close and closeInterval runs out.
		/// </summary>
		bool clickStartButton;
		/// <summary>
		/// Cooldown in seconds set when the quit dialog or debug menu closes; step 0 counts it
		/// down, floors it at 0 and ignores the start flag until then, keeping the closing tap from
		/// also starting the game.
		/// </summary>
		float closeInterval;

		/// <summary>
		/// Only raises a flag; the transition itself happens in OnUpdate step 0 once its other
		/// conditions hold.
		/// </summary>
		public void OnPlayButtonClick()
		{
			clickStartButton = true;
		}

		public override void Initialize()
		{
			Debug.Log("TitleScene.Initalize");
			Screen.fullScreen = true;
			// Builds the key for the current language's display name, e.g. a short code "en" gives
			// UI_LANGUAGE_EN.
			string langType = "UI_LANGUAGE_" + GameSingleton<LocalizeManager>.Instance.GetCurrentShortLang().ToUpper();
			menuLanguage.text = GameSingleton<LocalizeManager>.Instance.GetText("UI_LANGUAGE") + " : " + GameSingleton<LocalizeManager>.Instance.GetText(langType);

			// A stored value of 0, the default when unset, shows the blood option as ON.
			_UpdateBlood(PlayerPrefsEx.GetInt(GameConfig.SaveKey.BloodEffectOff.ToString(), 0));
			// OnClickMenu index 4 stores the key's own name as the value after a redeemed code,
			// which is what this compares against to keep the present item hidden.
			if(PlayerPrefsEx.GetString(GameConfig.SaveKey.YoyakuPresent.ToString()) == GameConfig.SaveKey.YoyakuPresent.ToString())
			{
				menuPresent.SetActive(false);
			}

			menuDebugReset.SetActive(false);
			if (UnityEngine.Debug.isDebugBuild == true)
			{
				menuDebugReset.SetActive(true);
			}

			// Stage 0 means no progress is stored, so both furthest and current stage start at 1;
			// _Fall later checks for stage 1 or lower to play the opening instead of going to
			// stage select.
			if (StageInfo.Instance.GetCurrentStage() == 0)
			{
				StageInfo.Instance.SetForwordStage(1);
				StageInfo.Instance.SetCurrentStage(1);
			}
			// Ignored while any dialog is open; otherwise pauses OnUpdate and asks whether to quit
			// the app. Result 1 quits; any other answer unpauses and starts the 1 s closeInterval.
			SceneSingleton<AndroidBackKey>.Instance.Set(delegate()
				{
					if(SceneSingleton<DialogManager>.Instance.IsActive(true))
					{
						return;
					}
					pause = true;
					SceneSingleton<DialogManager>.Instance.ShowYesNoDialog(string.Empty, "アプリを終了しますか？", delegate(int result)
					{
						if(result == 1)
						{
							Application.Quit();
						}
						closeInterval = 1.0f;
						pause = false;
					});
				});

			float xPos = 0.0f;
			// Lays boxes one unit apart along z from 15 + movie down to -8 - movie, 24 boxes when
			// movie is 0; the box at -8 is already past _Move's limit and is recycled on the first
			// frame.
			for(int i = 15 + movie; i >= -8 - movie; i--)
			{
				GameObject obj = SceneSingleton<ObjectPool>.Instance.CreateGameObject(boxPrefab);
				obj.transform.SetParent(blockRoot);
				obj.transform.localPosition = new Vector3(xPos, 0.1f, i);
				if(xPos < 0.0f)
				{
					whiteBoxList.Add(obj);
				}
				else
				{
					blackBoxList.Add(obj);
				}

				fallHeightList.Add(0.0f);
			}
			// Dolls go from z 5 + movie down to -5 - movie (11 when movie is 0) at height 0.5;
			// nothing moves them along z, so they walk in place while the boxes pass under them.
			for(int i = 5 + movie; i >= -5 - movie; i--)
			{
				GameObject obj = SceneSingleton<ObjectPool>.Instance.CreateGameObject(dollPrefab);
				SkinnedMeshRenderer mesh = obj.GetComponentInChildren<SkinnedMeshRenderer>();
				// The modulo keeps a non-negative random value below 3, so materialList needs at
				// least three entries.
				mesh.material = materialList[AMath.Rand(0, 100) % 3];
				obj.transform.SetParent(doolRoot);
				obj.transform.localPosition = new Vector3(xPos, 0.5f, i);
				blackDoolList.Add(obj);
			}
			GameSingleton<AdMob>.Instance.ShowBanner(false);

			GameSingleton<SoundManager>.Instance.Initialize();

			GameSingleton<SoundManager>.Instance.LoadSE(seList);
			GameSingleton<SoundManager>.Instance.LoadBGM(new string[]{"death_sound1"});

			GameSingleton<ResourceManager>.Instance.ResourcesLoaded(delegate ()
				{
					GameSingleton<SoundManager>.Instance.SetSE(seList);
					GameSingleton<SoundManager>.Instance.SetBGM(new string[]{"death_sound1"});
					GameSingleton<SoundManager>.Instance.PlayBGM("death_sound1", false);
					
					// Each doll starts walking after its own random delay of 0 to 0.3 s, so the
					// walk cycles are out of step.
					foreach (var doll in blackDoolList)
					{
						AnimationObserver ani = doll.GetComponentInChildren<AnimationObserver>();
						CoroutineCommon.CallWaitForSeconds(AMath.FRand(0.0f, 0.3f, 1000), delegate()
						{
							ani.Play("walk");
						});
					}
					GameSingleton<SceneManager>.Instance.FadeIn(0.5f, "ColorFadeTransition");
				});
		}

		private void _UpdateBlood(int bloodoff)
		{
			// Passes ON when the stored value is 0 and OFF otherwise as the argument of the
			// localized text.
			string text = string.Format(GameSingleton<LocalizeManager>.Instance.GetText("STAGE_SELECT_MENU_BLOOD", bloodoff == 0 ? "ON" : "OFF"));
			menuBloodText.text = text;
		}

		string[] seList = new string[]
		{
			"se2_dead1",
			"horror_pianochord1",
		};

		public override void OnUpdate()
		{
			if(pause)
			{
				return;
			}
			GameObject hitObj = GameSingleton<InputManager>.Instance.GetTouchGameObject(null);
			switch(step)
			{
				case 0:
					{
						_Move(blackBoxList);
						closeInterval -= Time.deltaTime;
						if(closeInterval <= 0.0f)
						{
							closeInterval = 0.0f;
						}
						// Starting needs all four: a start tap, the debug menu hidden, no dialog
						// shown and the cooldown spent.
						if(clickStartButton == true
							&& debugMenu.activeSelf == false
							&& SceneSingleton<DialogManager>.Instance.IsActive(true) == false
							&& closeInterval <= 0.0f
							)
						{
							GameSingleton<SoundManager>.Instance.PlaySE("horror_pianochord1", 0);
							step++;

							PlayerPrefsEx.SetInt(Zombie.ZombieScene.SaveKey.SelectPlayer.ToString(), 0, true);
						}
						break;
					}
				case 1:
					{
						_Fall(blackBoxList, blackDoolList);
						// Moves on once _Fall has begun its fade-out or scene load and no fade is
						// running any more.
						if(once==true && GameSingleton<SceneManager>.Instance.IsFading() == false)
						{
							step = 4;
						}
						break;
					}
				case 2:
					{
						_Fall(blackBoxList, blackDoolList);
						if(once==true && GameSingleton<SceneManager>.Instance.IsFading() == false)
						{
							step = 4;
						}
						break;
					}
				case 4:
					{
						SceneSingleton<AndroidBackKey>.Instance.Reset();
						// Waits for the fade begun in _Fall to finish before swapping the title UI
						// for the opening background and text, then fades back in.
						if(GameSingleton<SceneManager>.Instance.IsFading() == false)
						{
							startButton.SetActive(false);
							titleText.SetActive(false);
							touchText.SetActive(false);
							openingBg.SetActive(true);
							openingText.text = GameSingleton<LocalizeManager>.Instance.GetText("TITLE_OPENING");
							GameSingleton<SceneManager>.Instance.FadeIn(0.5f, "ColorFadeTransition");
							interval = 0.0f;
							step = 5;
						}
						break;
					}
				case 5:
					{
						interval += Time.deltaTime;
						// Shows the opening text for 3 s before loading OpeningScene.
						if(interval >= 3.0f)
						{
							GameSingleton<SceneManager>.Instance.Load("OpeningScene", 1.0f, "ColorFadeTransition");
							step++;
						}
						break;
					}
			}
		}

		/// <summary>
		/// Moves every box toward lower z by addSpeed per second and recycles at most one box per
		/// frame: the last one found at or below -7 - movie goes one unit behind the furthest box.
		/// With movie 0, the box starting at -8 jumps on the first frame to about z 16, behind the
		/// box near 15; maxPosZ starts at 0, so a recycled box never lands below z 1.
		/// </summary>
		private void _Move(List<GameObject> boxList)
		{
			float maxPosZ = 0.0f;
			GameObject resetObj = null;
			foreach(GameObject obj in boxList)
			{
				obj.transform.localPosition = new Vector3(obj.transform.localPosition.x, 0.1f, obj.transform.localPosition.z-addSpeed*Time.deltaTime);
				if(obj.transform.localPosition.z > maxPosZ)
				{
					maxPosZ = obj.transform.localPosition.z;
				}
				if(obj.transform.localPosition.z <= -7.0f-movie)
				{
					resetObj = obj;
				}
			}
			if(resetObj != null)
			{
				resetObj.transform.localPosition = new Vector3(resetObj.transform.localPosition.x, 0.1f, maxPosZ+1.0f);
			}
		}

		/// <summary>
		/// Boxes are re-sorted by ascending z every frame, and every 0.25 s the falling front
		/// advances one rank. When the front first reaches a box at z 0 or more, BGM stops and
		/// either a fade-out (stage 1 or lower, leading to the opening in OnUpdate) or a load of
		/// StageSelectScene starts. Dolls at or behind the front's z begin their fall animation and
		/// join the tumbling list.
		/// </summary>
		private void _Fall(List<GameObject> boxList, List<GameObject> dollList)
		{
			List<GameObject> sortList = boxList.OrderBy(obj => obj.transform.localPosition.z).ToList();

			interval+=Time.deltaTime;
			if(interval > 0.25f)
			{
				interval=0.0f;
				fallIndex++;
				// Keeps sortList from being indexed past its end once every rank is dropping.
				if(boxList.Count <= fallIndex)
				{
					fallIndex = boxList.Count-1;
				}
				float targetZPos =sortList[fallIndex].transform.localPosition.z;
				if(targetZPos >=0.0f && false==once)
				{
					once = true;
					GameSingleton<SoundManager>.Instance.FadeOutBGM(1.0f);
					GameSingleton<SoundManager>.Instance.StopBGM();

					if (StageInfo.Instance.GetCurrentStage() <= 1)
					{
						GameSingleton<SceneManager>.Instance.FadeOut(1.0f, "ColorFadeTransition");
					}
					else
					{
						string nextScene = "StageSelectScene";
						GameSingleton<SceneManager>.Instance.Load(nextScene, 1.0f, "ColorFadeTransition");
					}
				}

				foreach(GameObject obj in dollList)
				{
					// Contains keeps a doll from being added twice, which would also push an extra
					// entry onto the parallel speed list.
					if (obj.transform.localPosition.z <= targetZPos && (false == fallDoolList.Contains(obj)))
					{
						fallDollHeightList.Add(0.0f);
						fallDoolList.Add(obj);
						AnimationObserver ani = obj.GetComponentInChildren<AnimationObserver>();
						ani.animator.SetBool("fall", true);
					}
				}
			}

			float maxPosZ = 0.0f;
			GameObject resetObj = null;
			for(int i = 0; i < sortList.Count; i++)
			{
				GameObject obj = sortList[i];
				// Ranks up to fallIndex gain 0.1 per second of downward speed each frame, and that
				// speed is added to y, so the drop accelerates: at 60 fps a box moves about -0.1
				// per frame after one second.
				float fallSpeedStep = (i <= fallIndex) ? -0.1f*Time.deltaTime : 0.0f;
				fallHeightList[i] += fallSpeedStep;
				obj.transform.localPosition = new Vector3(obj.transform.localPosition.x, obj.transform.localPosition.y+fallHeightList[i], obj.transform.localPosition.z-addSpeed*Time.deltaTime);
				if(obj.transform.localPosition.z > maxPosZ)
				{
					maxPosZ = obj.transform.localPosition.z;
				}
				// This recycle limit is -17, further back than _Move's, and a recycled box returns
				// at height 0 behind the furthest box.
				if(obj.transform.localPosition.z <= -17.0f)
				{
					resetObj = obj;
				}
			}

			// Dolls use the same accelerating scheme at 0.075 per second; their x rotation is
			// speed times 1000 degrees, so a speed of -0.05 tilts a doll -50 degrees.
			float dollFallSpeedStep = -0.075f*Time.deltaTime;
			for(int i = 0; i < fallDoolList.Count; i++)
			{
				fallDollHeightList[i] += dollFallSpeedStep;
				GameObject obj = fallDoolList[i];
				obj.transform.localPosition += new Vector3(0.0f, fallDollHeightList[i], 0.0f);
				obj.transform.localRotation = Quaternion.Euler(new Vector3(fallDollHeightList[i]*1000,0,0));
			}

			if(resetObj != null)
			{
				resetObj.transform.localPosition = new Vector3(resetObj.transform.localPosition.x, 0.0f, maxPosZ+1.0f);
			}
		}

		/// <summary>
		/// Index from the UI: 0 opens the debug menu, 1 loads StageSelectScene, 3 toggles blood, 4
		/// redeems a present code, 7 closes the debug menu, 100 wipes progress and reloads this
		/// scene; any other index does nothing.
		/// </summary>
		public void OnClickMenu(int index)
		{
			if(index == 0)
			{
				debugMenu.SetActive(true);
			}
			else if(index == 1)
			{
				GameSingleton<SceneManager>.Instance.Load("StageSelectScene", 0.5f, "ColorFadeTransition");
			}
			else if(index == 2)
			{
			}
			else if(index == 3)
			{
				// Flips between 0 (blood shown, label ON) and 1, saving it before refreshing the
				// label.
				int value = PlayerPrefsEx.GetInt(GameConfig.SaveKey.BloodEffectOff.ToString(), 0);
				if (0 == value)
				{
					value = 1;
				}
				else
				{
					value = 0;
				}
				PlayerPrefsEx.SetInt(GameConfig.SaveKey.BloodEffectOff.ToString(), value, true);
				_UpdateBlood(value);
			}
			else if(index == 4)
			{
				// Does nothing while another dialog is open, so repeated taps cannot stack input
				// dialogs.
				if(SceneSingleton<DialogManager>.Instance.IsActive(true) == true)
				{
					return;
				}
				SceneSingleton<DialogManager>.Instance.ShowInputDialog(GameSingleton<LocalizeManager>.Instance.GetText("DIALOG_PRESENT_INPUT"), string.Empty, delegate(int result, string text)
				{
					if(result == 1)
					{
						// Only an exact match with this fixed code succeeds; it adds 5 to
						// FastItemCount, stores the marker Initialize checks, and hides the menu
						// item right away.
						if(text == "2018")
						{
							PlayerPrefsEx.AddInt(GameConfig.SaveKey.FastItemCount.ToString(), 5, true);
							PlayerPrefsEx.SetString(GameConfig.SaveKey.YoyakuPresent.ToString(), GameConfig.SaveKey.YoyakuPresent.ToString(), true);
							menuPresent.SetActive(false);
							SceneSingleton<DialogManager>.Instance.ShowOkDialog(string.Empty, GameSingleton<LocalizeManager>.Instance.GetText("DIALOG_PRESENT_SUCCESS"), delegate()
							{
							});
						}
						else
						{
							SceneSingleton<DialogManager>.Instance.ShowOkDialog(string.Empty, GameSingleton<LocalizeManager>.Instance.GetText("DIALOG_PRESENT_FAILED"), delegate()
							{
							});
						}
					}
				});
			}
			else if(index == 7)
			{
				// Closing the debug menu starts the same 1 s cooldown as the quit dialog before
				// the start button works again.
				closeInterval = 1.0f;
				debugMenu.SetActive(false);
			}
			else if(index == 100)
			{
				StageInfo.Instance.DebugClear();
				PlayerPrefsEx.SetInt(GameConfig.SaveKey.MaterForceUpdated.ToString(), 0, true);
				Application.LoadLevel("TitleScene");
			}
		}
	}
}
