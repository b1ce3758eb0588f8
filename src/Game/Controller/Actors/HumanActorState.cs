/*
 * Each class here is one state of a HumanActor, cast from the Base3DActor it receives, and all of
 * them work through the actor's shared fields such as waitTime, stateTime, moving, inputDir and
 * currentTile. HumanInitState sends the player-controlled actor to Input and every other actor to
 * Walk. Walk asks RouteController.GetNextDir for its turns, while Input follows the player's slide
 * direction. Wait hands control back to actor.returnState after a fixed time. Escape and Fall
 * remove the actor from play.
 */
using UnityEngine;
using Client.Framework.Actor;
using Client.Framework.Core;
using Client.Framework.Sounds;

namespace Client.Game.Controller.Actors
{
	/// <summary>
	/// 開始待ち。ポーズが解けたらそのフレームからプレイヤーは入力、他は歩きになる
	/// </summary>
	public class HumanInitState : BaseFSM
	{
		public override void OnStart(Base3DActor self)
		{
			((HumanActor)self).Animate(false);
		}

		public override void OnUpdate(Base3DActor self)
		{
			var actor = (HumanActor)self;
			// Records how far the actor's data position sits from the centre of its tile. For
			// example, a data position of (3.2, 5, 0) on tile (3, 5, 0) gives a walkOffset of
			// (0.2, 0, 0).
			actor.walkOffset = actor.dataPosition - actor.currentTile.position;
			actor.ChangeState(actor.inputUser ? HumanActor.State.Input : HumanActor.State.Walk);
			// Runs the actor's update once more right after the switch.
			actor.OnUpdate();
		}
	}

	/// <summary>
	/// 町人とゾンビ：前へ歩き、進めなければRouteControllerの順で曲がる。ストップ床では少し待つ
	/// </summary>
	public class HumanWalkState : BaseFSM
	{
		public override void OnUpdate(Base3DActor self)
		{
			var actor = (HumanActor)self;
			if (actor.waitTime > 0f)
			{
				actor.waitTime -= Time.deltaTime;
				// The &= can only clear invincible, never set it. It drops on the frame the
				// countdown reaches zero.
				actor.invincible &= actor.waitTime > 0f;
				// The tile stays marked as a stop point only while this actor is still waiting on
				// it.
				actor.currentTile.stopPoint = actor.waitTime > 0f;
				actor.Animate(false);
				return;
			}
			// While moving, the actor keeps its current facing. Only when it stands on a tile does
			// it ask the route for a new direction, and -1 means every side is blocked.
			int dir = actor.moving ? actor.currentAnimationDir : actor.routeController.GetNextDir(actor.currentTile, actor.currentAnimationDir);
			if (dir >= 0)
			{
				actor.StartMove(dir);
				if (actor.UpdateMove())
				{
					actor.Arrive();
				}
			}
			// The walk animation plays only when a direction was found this frame.
			actor.Animate(dir >= 0);
		}
	}

	/// <summary>
	/// プレイヤー：スライドした方向へ進み続け、その方向へ曲がれるところで曲がり、行き止まりかストップ床で止まる
	/// </summary>
	public class HumanInputState : BaseFSM
	{
		public override void OnStart(Base3DActor self)
		{
			((HumanActor)self).UpdateSlideArrow();
		}

		public override void OnUpdate(Base3DActor self)
		{
			var actor = (HumanActor)self;
			int slide = actor.ReadSlide();
			// A negative slide means there was no slide this frame, so the last chosen direction
			// is kept.
			if (slide >= 0)
			{
				actor.inputDir = slide;
			}
			if (!actor.moving && actor.inputDir >= 0)
			{
				if (actor.IsOpen(actor.inputDir))
				{
					GameSingleton<SoundManager>.Instance.PlaySE("zombie-voice3");
					actor.StartMove(actor.inputDir);
				}
				else
				{
					// A blocked direction is cleared so the player stays still until the next
					// slide instead of retrying it every frame.
					actor.inputDir = -1;
				}
			}
			if (actor.moving && actor.UpdateMove())
			{
				actor.Arrive();
				// After arriving, the actor takes the slid direction if it is open and otherwise
				// keeps going straight. For example, if a slide to the right is blocked but the
				// current heading up is open, the actor continues up. It stops if neither is open.
				if (actor.inputDir >= 0 && (actor.IsOpen(actor.inputDir) || actor.IsOpen(actor.currentAnimationDir)))
				{
					actor.StartMove(actor.IsOpen(actor.inputDir) ? actor.inputDir : actor.currentAnimationDir);
				}
				actor.UpdateSlideArrow();
			}
			actor.UpdateArrowMarker();
			actor.Animate(actor.moving);
		}
	}

	/// <summary>
	/// 決まった時間立ち止まってからreturnStateへ(襲っている間と、感染してゾンビになるまで)
	/// </summary>
	public class HumanWaitState : BaseFSM
	{
		/// <summary>
		/// This is the length of the wait for this instance. It is separate from the actor's
		/// waitTime field, which OnStart zeroes.
		/// </summary>
		float waitTime;

		public HumanWaitState(float waitTime)
		{
			this.waitTime = waitTime;
		}

		public override void OnStart(Base3DActor self)
		{
			var actor = (HumanActor)self;
			actor.waitTime = 0f;
			actor.invincible = false;
			actor.Animate(false);
		}

		public override void OnUpdate(Base3DActor self)
		{
			var actor = (HumanActor)self;
			actor.stateTime += Time.deltaTime;
			// Compares the actor's accumulated stateTime with this instance's wait length.
			if (actor.stateTime >= this.waitTime)
			{
				actor.ChangeState(actor.returnState);
			}
		}
	}

	/// <summary>
	/// 出口から逃げた町人は消える
	/// </summary>
	public class HumanEscapeState : BaseFSM
	{
		public override void OnStart(Base3DActor self)
		{
			var actor = (HumanActor)self;
			GameSingleton<SoundManager>.Instance.PlaySE("se4_escape");
			// Takes the actor off its tile's occupant lists before hiding it and handing it to the
			// manager's exit record.
			actor.currentTile.RemoveChara(actor);
			actor.active = false;
			actor.SetActive(false);
			SceneSingleton<HumanActorManager>.Instance.AddExit(actor);
		}
	}

	/// <summary>
	/// 落ちていき、見えなくなったら止まる。遊んでいる間にプレイヤーが落ちたら失敗
	/// </summary>
	public class HumanFallState : BaseFSM
	{
		public override void OnStart(Base3DActor self)
		{
			var actor = (HumanActor)self;
			actor.moving = false;
			// Once the route itself is falling, later falls neither play the sound nor mark the
			// player as dead.
			if (!actor.routeController.falling)
			{
				// The |= keeps playerDead true once it has been set, even if later falls are not
				// the player's.
				actor.routeController.playerDead |= actor.inputUser;
				GameSingleton<SoundManager>.Instance.PlaySE("se2_dead1");
			}
		}

		public override void OnUpdate(Base3DActor self)
		{
			var actor = (HumanActor)self;
			actor.stateTime += Time.deltaTime;
			// The step grows with stateTime, so the depth is roughly 1.25·t². The -3 limit is
			// therefore reached after about 1.55 seconds.
			actor.SetDataPosition(actor.dataPosition + new Vector3(0f, 0f, -2.5f * actor.stateTime * Time.deltaTime));
			if (actor.dataPosition.z <= -3f)
			{
				actor.active = false;
				actor.SetActive(false);
			}
		}
	}

	/// <summary>
	/// 立ち止まっている(終了後とロボット)
	/// </summary>
	public class HumanIdleState : BaseFSM
	{
		public override void OnStart(Base3DActor self)
		{
			((HumanActor)self).Animate(false);
		}
	}
}
