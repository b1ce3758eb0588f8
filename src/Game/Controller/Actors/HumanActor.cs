/*
 * Drives one townsperson, zombie or robot on the tile grid. Position is kept in data coordinates
 * measured in tiles, and each move goes through SetDataPosition, which also places the sprite in
 * quarter view. Behavior comes from state objects in a static table, switched by ChangeState. The
 * movement, arrival, slide input and sprite methods are public building blocks. Collisions turn a
 * townsperson into a zombie through _Attack, or make a zombie fall when a robot hits it. Tile
 * changes keep each tile's character list in step.
 */
using System.Collections.Generic;
using UnityEngine;
using Client.Framework.Actor;
using Client.Framework.Colliders;
using Client.Framework.Core;
using Client.Framework.Sounds;
using Client.Game.Controller.Dungeon;
using Client.Game.Controller.Route;
using Client.Game.View.Common;

namespace Client.Game.Controller.Actors
{
	/// <summary>
	/// 町人(白)、ゾンビ(黒)、ロボット。データ座標(マス単位)で動き、クォータービューで表示する
	/// </summary>
	public class HumanActor : Base3DActor, ICollisionObject
	{
		public enum Color
		{
			White,
			Black,
		}

		public enum State
		{
			Init,
			Walk,
			Input,
			Attack,
			Infected,
			Escape,
			Fall,
			Idle,
			RobotIdle,
		}

		/// <summary>1秒に進むマス数</summary>
		const float WhiteSpeed = 1.5f;
		const float BlackSpeed = 1f;
		const float InputSpeed = 3f;
		/// <summary>スライドと見なす指の移動量(px)</summary>
		const float SlideLength = 50f;
		const float StopWaitTime = 2f;

		/// <summary>
		/// The table is static, so all actors in a given state share one instance of it. Attack and
		/// Infected both use HumanWaitState, with 0.4 and 0.6.
		/// </summary>
		static readonly Dictionary<State, BaseFSM> stateTable = new Dictionary<State, BaseFSM>()
		{
			{ State.Init, new HumanInitState() },
			{ State.Walk, new HumanWalkState() },
			{ State.Input, new HumanInputState() },
			{ State.Attack, new HumanWaitState(0.4f) },
			{ State.Infected, new HumanWaitState(0.6f) },
			{ State.Escape, new HumanEscapeState() },
			{ State.Fall, new HumanFallState() },
			{ State.Idle, new HumanIdleState() },
			{ State.RobotIdle, new HumanIdleState() },
		};

		public Color color;
		public State currentState;
		public bool inputUser;
		public bool invincible;
		public bool pause;
		public bool isAllView;
		public float fastSpeed = 1f;
		public float offsetY = 0.3f;
		public int currentAnimationDir;
		public Vector3 direction;
		public Vector3 startPosition;
		public Vector3 dataPosition;
		/// <summary>マスの中心からのずれ(同じマスの町人が重ならない)</summary>
		public Vector3 walkOffset;
		public Tile beforeTile;
		public int blackIndex;
		public List<int> recordTimeList;
		public GameObject arrowObject;
		public float arrowTime;
		public GameObject arrowSprite;
		public RouteController routeController;
		public bool moving;
		public int inputDir = -1;
		public float stateTime;
		public float waitTime;
		/// <summary>襲い終わったら戻る状態</summary>
		public State returnState;

		bool isRobot;
		int kind;
		string spriteSheetPath;
		string spriteName;
		SpriteRenderer spriteRenderer;
		bool sliding;
		Vector2 slideStart;

		public CollisionConfig.AttributeType attribute
		{
			get
			{
				if (this.isRobot)
				{
					return CollisionConfig.AttributeType.Robot;
				}
				// The robot check comes before color, so a robot reports Robot even though
				// InitializeRobot sets it to White.
				return this.color == Color.White ? CollisionConfig.AttributeType.White : CollisionConfig.AttributeType.Black;
			}
		}

		public Vector3 collisionPosition
		{
			get { return this.dataPosition; }
		}

		/// <summary>ロボットは止まっていても当たる。他は歩いているか襲っている間だけ</summary>
		public bool collisionEnabled
		{
			get
			{
				// Example: a paused zombie that is walking does not collide, while a paused robot
				// still does.
				return this.active && (this.isRobot || (!this.pause && !this.invincible
					&& (this.currentState == State.Walk || this.currentState == State.Input || this.currentState == State.Attack)));
			}
		}

		public void Initialize(Transform root, RouteController route, Color color, int kind, string spriteSheetPath)
		{
			base.Initialize(root);
			this.routeController = route;
			this.color = color;
			this.kind = kind;
			this.spriteSheetPath = spriteSheetPath;
			this.spriteName = null;
			this.spriteRenderer = GetComponentInChildren<SpriteRenderer>();
			if (this.spriteRenderer == null)
			{
				this.spriteRenderer = gameObject.AddComponent<SpriteRenderer>();
			}
			// Registers with the collision manager, which reports hits to this actor through
			// OnCollision.
			SceneSingleton<CollisionManager>.Instance.Add(this);
		}

		public void InitializeRobot(Transform root, RouteController route, string spriteSheetPath)
		{
			Initialize(root, route, Color.White, 0, spriteSheetPath);
			// isRobot is set after Initialize has registered the actor. attribute and
			// collisionEnabled read it on every access, so they see the robot value.
			this.isRobot = true;
		}

		public void ChangeState(State next)
		{
			if (this.state != null)
			{
				// The old state's OnDestroy runs before the switch, and the new OnStart runs after
				// stateTime is reset, so OnStart sees a zero timer.
				this.state.OnDestroy(this);
			}
			this.currentState = next;
			this.stateTime = 0f;
			this.state = stateTable[next];
			this.state.OnStart(this);
		}

		public void SetActive(bool active)
		{
			gameObject.SetActive(active);
		}

		public void SetDataPosition(Vector3 position)
		{
			this.dataPosition = position;
			cachedTransform.localPosition = QuarterView.Instance.DataToQuarterPosition(position) + new Vector3(0f, this.offsetY, -0.05f);
		}

		/// <summary>終了時：自分のマスに戻って立ち止まる</summary>
		public void ResetPosition()
		{
			// Fallen and escaped actors are left where they are.
			if (this.currentState == State.Fall || this.currentState == State.Escape)
			{
				return;
			}
			this.moving = false;
			SetDataPosition(this.currentTile.position + this.walkOffset);
			ChangeState(State.Idle);
		}

		/// <summary>巻き戻し：記録されたマスへ戻って止まる</summary>
		public void WindUp(Tile tile)
		{
			this.moving = false;
			this.inputDir = -1;
			// Moves the actor between tile lists and sets beforeTile like a normal step, but
			// counts no pass and adds nothing to the route log.
			this.currentTile.RemoveChara(this);
			this.beforeTile = this.currentTile;
			this.currentTile = tile;
			tile.AddChara(this);
			SetDataPosition(tile.position + this.walkOffset);
			UpdateSlideArrow();
		}

		/// <summary>ゾンビは町人を感染させ、ロボットはゾンビを倒す</summary>
		public void OnCollision(ICollisionObject other)
		{
			// The cast assumes each collision partner is a HumanActor. Robot hits on zombies make
			// them fall, zombie hits on townspeople infect them, and any other pair does nothing.
			var actor = (HumanActor)other;
			if (this.isRobot && actor.color == Color.Black)
			{
				actor.ChangeState(State.Fall);
			}
			else if (!this.isRobot && this.color == Color.Black && !actor.isRobot && actor.color == Color.White)
			{
				_Attack(actor);
			}
		}

		void _Attack(HumanActor victim)
		{
			// Keeps the state from before the attack, so a second victim during the same attack
			// does not overwrite returnState with Attack.
			if (this.currentState != State.Attack)
			{
				this.returnState = this.currentState;
				ChangeState(State.Attack);
			}
			if (this.inputUser)
			{
				// Records the attack time in units of 1/60 second. For example, 2.5 seconds gives
				// 150.
				this.recordTimeList.Add((int)(SceneSingleton<HumanActorManager>.Instance.elapsedTime * 60f));
			}
			GameSingleton<SoundManager>.Instance.PlaySE("se1_attack");
			victim.currentTile.RemoveChara(victim);
			victim.color = Color.Black;
			victim.currentTile.AddChara(victim);
			victim.returnState = State.Walk;
			victim.ChangeState(State.Infected);
			// AddInfected gives the victim its blackIndex and fires the zombie-count callback.
			SceneSingleton<HumanActorManager>.Instance.AddInfected(victim);
			this.routeController.AddBlood(victim.dataPosition);
			this.routeController.OnInfected(victim.currentTile);
		}

		public bool IsOpen(int dir)
		{
			Tile next = this.currentTile.GetNextTile(dir);
			return next != null && next.isMove;
		}

		public void StartMove(int dir)
		{
			this.currentAnimationDir = dir;
			this.direction = Dir.Dir2Vector(dir);
			this.moving = true;
		}

		/// <summary>向いている隣のマスの中心へ進む。着いたらtrue</summary>
		public bool UpdateMove()
		{
			float speed = this.inputUser ? InputSpeed : (this.color == Color.White ? WhiteSpeed : BlackSpeed);
			Vector3 target = this.currentTile.position + this.walkOffset;
			// If the actor is at or past its own tile center along its direction, the target moves
			// to the next tile's center. Example: with no offset, at x 2.0 heading +x on tile 2,
			// the target becomes x 3.0.
			if (Vector3.Dot(target - this.dataPosition, this.direction) <= 0f)
			{
				target += this.direction;
			}
			Vector3 delta = target - this.dataPosition;
			float step = speed * this.fastSpeed * Time.deltaTime;
			// When the remaining distance fits within one step, the actor snaps to the target and
			// moving becomes false.
			this.moving = delta.magnitude > step;
			SetDataPosition(this.moving ? this.dataPosition + delta.normalized * step : target);
			// The tile is looked up from the position without walkOffset, so the switch happens at
			// the route controller's tile boundary.
			Tile tile = this.routeController.GetTile(this.dataPosition - this.walkOffset);
			if (tile != this.currentTile)
			{
				_ChangeTile(tile);
				if (tile.falling)
				{
					ChangeState(State.Fall);
					// A fall ends the move with false, so arrival is not reported.
					return false;
				}
			}
			return !this.moving;
		}

		/// <summary>マスを移る。離れたマスは通過を数え、プレイヤーなら移動ログに残す</summary>
		void _ChangeTile(Tile tile)
		{
			Tile before = this.currentTile;
			before.RemoveChara(this);
			// This runs for walking steps and for portal jumps, so both count a pass on the tile
			// left behind and both add to the player's route log.
			before.PassChara();
			this.beforeTile = before;
			this.currentTile = tile;
			tile.AddChara(this);
			if (this.inputUser)
			{
				this.routeController.AddRouteLog(before);
			}
		}

		/// <summary>マスの中心に着いた：町人は出口から逃げ、ポータルは飛び、ストップ床では止まる(町人はその間襲われない)</summary>
		public void Arrive()
		{
			Tile tile = this.currentTile;
			// Exits matter only for townspeople. Zombies on an exit tile fall through to the
			// portal and stop checks.
			if (this.color == Color.White && Utility.IsBit(tile.flag, Tile.FlagExit))
			{
				ChangeState(State.Escape);
			}
			else if (Utility.IsBit(tile.flag, Tile.FlagPortal))
			{
				GameSingleton<SoundManager>.Instance.PlaySE("warp");
				_ChangeTile(tile.portalTile);
				SetDataPosition(tile.portalTile.position + this.walkOffset);
			}
			else if (Utility.IsBit(tile.flag, Tile.FlagStop))
			{
				this.inputDir = -1;
				// Other actors wait 2 seconds and the player waits 0. Townspeople become
				// invincible, which keeps collisionEnabled false for them.
				this.waitTime = this.inputUser ? 0f : StopWaitTime;
				this.invincible = this.color == Color.White;
				tile.stopPoint = !this.inputUser;
			}
		}

		/// <summary>スライドの向き(上が0で時計回り)。無ければ-1</summary>
		public int ReadSlide()
		{
			for (int i = 0; i < Input.touchCount; ++i)
			{
				Touch touch = Input.GetTouch(i);
				Vector2 delta = touch.position - this.slideStart;
				if (touch.phase == TouchPhase.Began)
				{
					this.sliding = true;
					this.slideStart = touch.position;
				}
				else if (this.sliding && touch.phase != TouchPhase.Stationary && delta.magnitude >= SlideLength)
				{
					this.sliding = false;
					if (Mathf.Abs(delta.x) > Mathf.Abs(delta.y))
					{
						return delta.x > 0f ? 1 : 3;
					}
					return delta.y > 0f ? 0 : 2;
				}
			}
			return -1;
		}

		/// <summary>プレイヤーの今のマスから進める方向を見せる</summary>
		public void UpdateSlideArrow()
		{
			// Directions are passed in the same 0 to 3 order that ReadSlide uses.
			SceneSingleton<SlideArrowContainer>.Instance.SetDirections(new bool[] { IsOpen(0), IsOpen(1), IsOpen(2), IsOpen(3) });
		}

		/// <summary>全体表示の間はプレイヤーの位置に向きの矢印を点滅させる</summary>
		public void UpdateArrowMarker()
		{
			this.arrowTime += Time.deltaTime;
			// Blinks with arrowTime: visible for half a second, then hidden for half a second.
			this.arrowObject.SetActive(this.isAllView && (int)(this.arrowTime * 2f) % 2 == 0);
			this.arrowSprite.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, -90f * this.currentAnimationDir));
		}

		/// <summary>種類、向き、歩きのコマ(0.2秒ごと)でスプライトを選ぶ</summary>
		public void Animate(bool walk)
		{
			int frame = walk ? (int)(Time.time * 5f) % 2 : 0;
			// Townspeople alternate between two looks by the parity of kind. For example, kind 3
			// facing 2 on the second frame gives "human12_1".
			string prefix = this.isRobot ? "robot" : (this.color == Color.Black ? "zombie" : "human" + this.kind % 2);
			string name = prefix + this.currentAnimationDir + "_" + frame;
			// The sprite is looked up only when the name changes.
			if (name != this.spriteName)
			{
				this.spriteName = name;
				this.spriteRenderer.sprite = GameSingleton<ResourceManager>.Instance.GetSprite(this.spriteSheetPath, name);
			}
		}
	}
}
