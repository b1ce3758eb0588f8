/*
 * Plays a start, clear or failed telop banner, and for clear and failed drops the map's tiles in a
 * diagonal wave. OnStart picks the telop from the TelopData. For Infected or Failed it resets
 * actor positions and sets step to 1, so the next OnUpdate runs _BlockFall once. When the telop
 * finishes, recording stops and the state machine moves to data.nextState with the same TelopData.
 * That is how SceneResult receives nextScene.
 */
using UnityEngine;
using Client.Framework.Core;
using Client.Framework.Scene;
using Client.Framework.InputDevice;
using Client.Framework.Localization;
using Client.Framework.Vender;
using Client.Framework.Sounds;
using Client.Game.Controller.Actors;
using Client.Game.Controller.Route;
using UnityEngine.UI;
using Client.Framework.Behaviours;

namespace Client.Game.Scene.Zombie.State
{
	public class SceneTelop : FSMState<ZombieScene>
	{
		/// <summary>
		/// 1 asks for the fall on the next update, and 2 means the fall has been scheduled. The
		/// Start telop leaves this unchanged.
		/// </summary>
		private int step;
		/// <summary>
		/// The player's tile, which falls differently from the rest. It is null for Failed, so in
		/// that case every movable tile goes through StartFall.
		/// </summary>
		private Tile inputUserTile;

		public override void OnStart(object param)
		{
			entity.menuContainer.SetActive(false);
			
			var data = (ZombieScene.TelopData)param;
			var telop = entity.startTelop;
			if (data.telopType == ZombieScene.TelopData.TelopType.Infected)
			{
				// フォール開始
				step = 1;

				foreach (HumanActor actor in HumanActorManager.Instance.actorList)
				{
					actor.ResetPosition();
				}
					
				inputUserTile = HumanActorManager.Instance.inputActor.currentTile;

				telop = entity.clearTelop;

				SoundManager.Instance.PlaySE("se5_clear");
			}
			else if (data.telopType == ZombieScene.TelopData.TelopType.Failed)
			{
				// フォール開始
				step = 1;

				foreach (HumanActor actor in HumanActorManager.Instance.actorList)
				{
					actor.ResetPosition();
				}

				inputUserTile = null;

				telop = entity.failedTelop;

				SoundManager.Instance.StopBGM();
				SoundManager.Instance.PlaySE("se6_failed");
			}

			telop.Play(data.title, data.mission, ()=>
			{
				// Only the Start telop unpauses the game and asks for the camera to be
				// initialised.
				if (data.telopType == ZombieScene.TelopData.TelopType.Start)
				{
					entity.SetPause(false);
					entity.initCamera = true; 
				}

				RecordManager.Instance.Stop();

				entity.fsmController.ChangeState(data.nextState, data);
			});
		}

		public override void OnUpdate()
		{
			HumanActorManager.Instance.OnUpdate();

			switch (step)
			{
			case 0:
				break;

			case 1:
				_BlockFall();
				step = 2;
				break;

			case 2:
				break;
			}
		}

		void _BlockFall()
		{
			entity.routeController.falling = true;

			// 黒の人をシーンから非表示にして、入れ物から外します
			entity.HideObjectForBlackFall();

			// Each diagonal that starts at least one fall is delayed one more 1/30 second step
			// than the one before.
			float interval = 1f / 30f;
			int frame = 0;
			// Walks diagonals whose x + y falls from 2 * (MapMaxSize - 1) down to MapMaxSize - 1,
			// starting at the corner (MapMaxSize - 1, MapMaxSize - 1). With MapMaxSize 3 these are
			// the sums 4, 3 and 2.
			for (int slideY = 0; slideY < ZombieScene.MapMaxSize; slideY++)
			{
				int stageY = ZombieScene.MapMaxSize - (slideY + 1);
				bool findIndex = false;

				int y = ZombieScene.MapMaxSize - 1;
				for (int x = stageY; x < ZombieScene.MapMaxSize; x++)
				{
					var tile = entity.routeController.GetTile (x, y);
					y --;

					if (tile == null)
					{
						continue;
					}

					// そこにそもそも何も存在しないならスキップ
					if (!tile.isMove)
					{
						continue;
					}

					// The player's tile is not passed to StartFall. After its delay, the non-input
					// actors in its charaBlackList switch to Fall and gameend is set, which
					// SceneResult waits on. This tile does not advance frame.
					if(tile == inputUserTile)
					{
						CoroutineCommon.CallWaitForSeconds (frame * interval, () => {
							foreach(HumanActor humanActor in inputUserTile.charaBlackList)
							{
								if (humanActor.inputUser)
								{
									continue;
								}
								else
								{
									humanActor.ChangeState (HumanActor.State.Fall);
								}
							}
							entity.gameend = true;
						});
					}else{
						// フォールを開始
						entity.StartFall(tile, frame, interval);
						findIndex = true;
					}
				}

				// A diagonal where nothing started falling adds no delay.
				if (findIndex)
				{
					frame++;
				}
			}

			// Carries on with diagonals x + y = MapMaxSize - 2 down to 0, ending at (0, 0). With
			// MapMaxSize 3 these are the sums 1 and 0.
			for (int slideX = 1; slideX < ZombieScene.MapMaxSize; slideX++)
			{
				int stageX = ZombieScene.MapMaxSize - (slideX + 1);

				int i = 0;
				bool findIndex = false;

				for (int y = stageX; y >= 0; y--)
				{
					int x = i;
					i ++;

					var tile = entity.routeController.GetTile (x, y);

					if (tile == null)
					{
						continue;
					}

					if (!tile.isMove)
					{
						continue;
					}

					if(tile == inputUserTile)
					{
						CoroutineCommon.CallWaitForSeconds (frame * interval, () => {
							foreach(HumanActor humanActor in inputUserTile.charaBlackList)
							{
								if (humanActor.inputUser)
								{
									continue;
								}
								else
								{
									humanActor.ChangeState (HumanActor.State.Fall);
								}
							}
							entity.gameend = true;
						});
					}else{
						// フォールを開始
						entity.StartFall(tile, frame, interval);
						findIndex = true;
					}
				}

				if (findIndex)
				{
					frame++;
				}
			}
		}

		public override void OnDestroy()
		{
		}

		public override void OnTouched(int type, int value)
		{

		}
	}
}
