/*
 * Keeps the scene's actors in lists and updates them on each OnUpdate call: non-robots first, then
 * robots, then the collision manager, so hits are checked after all moves. The zombie and escape
 * counts are reported through callbacks as actors are added. Initialize empties every list and
 * resets the state for a new round.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Client.Framework.Colliders;
using Client.Framework.Core;

namespace Client.Game.Controller.Actors
{
	/// <summary>
	/// シーンの町人、ゾンビ、ロボットをまとめて動かし、逃げた数と感染した数を知らせる
	/// </summary>
	public class HumanActorManager : SceneSingleton<HumanActorManager>
	{
		/// <summary>ロボット以外の全員(プレイヤーも含む)</summary>
		public List<HumanActor> actorList = new List<HumanActor>();
		/// <summary>ゾンビ(最初からのゾンビ、プレイヤー、感染した町人)</summary>
		public List<HumanActor> blackActorList = new List<HumanActor>();
		public List<HumanActor> exitActorList = new List<HumanActor>();
		public HumanActor inputActor;
		public HumanActor firstExitActor;
		/// <summary>巻き戻し中はプレイヤーが動かない</summary>
		public bool windUp;
		public float elapsedTime;
		public Action<int> onExitActor = (count) => { };
		public Action<int> onBlackActor = (count) => { };
		public Transform objectRoot;

		List<HumanActor> robotList = new List<HumanActor>();

		public void Initialize()
		{
			this.actorList.Clear();
			this.blackActorList.Clear();
			this.exitActorList.Clear();
			this.robotList.Clear();
			this.inputActor = null;
			this.firstExitActor = null;
			this.windUp = false;
			this.elapsedTime = 0f;
		}

		public void OnUpdate()
		{
			// The indexed loop reads Count on each pass, so actors added during the update are
			// updated in the same pass.
			for (int i = 0; i < this.actorList.Count; ++i)
			{
				var actor = this.actorList[i];
				// During wind-up only the player actor is skipped; the others keep updating.
				if (actor.active && !actor.pause && !(this.windUp && actor == this.inputActor))
				{
					actor.OnUpdate();
				}
			}
			foreach (var robot in this.robotList)
			{
				if (robot.active && !robot.pause)
				{
					robot.OnUpdate();
				}
			}
			SceneSingleton<CollisionManager>.Instance.OnUpdate();
		}

		public void AddActor(HumanActor actor)
		{
			this.actorList.Add(actor);
		}

		public void AddRobot(HumanActor actor)
		{
			this.robotList.Add(actor);
		}

		public void AddInputActor(HumanActor actor)
		{
			this.inputActor = actor;
			this.actorList.Add(actor);
			// The player counts as a zombie but gets no blackIndex here.
			this.blackActorList.Add(actor);
		}

		public void AddBlackActor(HumanActor actor)
		{
			// blackIndex is the position in blackActorList; for example, the third zombie added
			// gets 2.
			actor.blackIndex = this.blackActorList.Count;
			this.actorList.Add(actor);
			this.blackActorList.Add(actor);
		}

		/// <summary>町人がゾンビになった</summary>
		public void AddInfected(HumanActor actor)
		{
			actor.blackIndex = this.blackActorList.Count;
			this.blackActorList.Add(actor);
			// Infected townspeople are already in actorList, so only the zombie list grows, and
			// the callback receives the new total.
			this.onBlackActor(this.blackActorList.Count);
		}

		/// <summary>町人が出口から逃げた</summary>
		public void AddExit(HumanActor actor)
		{
			this.exitActorList.Add(actor);
			this.onExitActor(this.exitActorList.Count);
		}

		/// <summary>まだ歩いている町人の数(逃げた、落ちた、感染したものを除く)</summary>
		public int GetRestHumanCount()
		{
			// Infected actors drop out because they are no longer White.
			return this.actorList.FindAll(actor => actor.color == HumanActor.Color.White
				&& actor.currentState != HumanActor.State.Escape
				&& actor.currentState != HumanActor.State.Fall).Count;
		}

		public int GetBlackCount()
		{
			return this.blackActorList.Count;
		}
	}
}
