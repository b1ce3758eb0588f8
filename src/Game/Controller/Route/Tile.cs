/*
 * One cell of the grid. It holds flag bits, walkability, its four neighbours, its occupants split
 * by colour, and the views for the counter and the fall. RouteController.CreateFloor fills it in.
 * PassChara counts down a counter tile, and at zero StartFall makes the tile unwalkable and puts
 * every occupant into Fall. OnUpdate then lowers the tile's view each frame until it drops out of
 * sight.
 */
using System.Collections.Generic;
using UnityEngine;
using Client.Framework.Core;
using Client.Game.Controller.Actors;
using Client.Game.View.Map;
using Client.Game.View.Tiled;

namespace Client.Game.Controller.Route
{
    /// <summary>
    /// ルート上の1マス。flagはビットの組み合わせ(歩ける床は必ずFlagFloorを持つ)
    /// </summary>
    public class Tile
    {
        public const int FlagFloor = 1;
        public const int FlagArrow = 2;
        /// <summary>
        /// CreateFloor adds this bit to cells inside a 2x2 block of floor.
        /// </summary>
        public const int FlagRoom = 4;
        public const int FlagExit = 8;
        public const int FlagCounter = 256;
        public const int FlagStop = 512;
        public const int FlagPortal = 1024;

        /// <summary>落ちきって消えるまでの深さ</summary>
        const float FallDepthMax = 3f;

        public int flag;
        public Vector3 position;
        /// <summary>
        /// False for holes and for any tile that has started falling.
        /// </summary>
        public bool isMove;
        public Tile[] nextTiles = new Tile[4];
        public Tile portalTile;
        /// <summary>
        /// charaWhiteList holds White actors, and charaBlackList holds actors of every other
        /// colour. OnInfected reads only the white list.
        /// </summary>
        public List<HumanActor> charaWhiteList = new List<HumanActor>();
        public List<HumanActor> charaBlackList = new List<HumanActor>();
        public EffectCounter counter;
        public int count;
        public GameObject fallObject;
        public GameObject stopObject;
        public bool stopPoint;
        public SpriteRenderer arrowSprite;
        public Tile beforeArrowTile;
        public bool updateArrowColor;
        public MapChip tileView;
        public bool falling;
        float fallSpeed;
        float fallDepth;

        public Tile(Vector3 position)
        {
            this.position = position;
        }

        /// <summary>dir方向の隣(マップの外はnull)</summary>
        public Tile GetNextTile(int dir)
        {
            return this.nextTiles[dir];
        }

        public void AddChara(HumanActor actor)
        {
            if (actor.color == HumanActor.Color.White)
            {
                this.charaWhiteList.Add(actor);
            }
            else
            {
                this.charaBlackList.Add(actor);
            }
        }

        public void RemoveChara(HumanActor actor)
        {
            // Removes the actor from both lists, so callers need not know its colour.
            this.charaWhiteList.Remove(actor);
            this.charaBlackList.Remove(actor);
        }

        /// <summary>キャラが通り抜けたらカウンターを減らし、0になったら落ちる</summary>
        public void PassChara()
        {
            if (!Utility.IsBit(this.flag, FlagCounter) || this.falling)
            {
                return;
            }
            // Clamped so that the count never goes below 0.
            this.count = Mathf.Max(this.count - 1, 0);
            this.counter.SetCount(this.count);
            if (this.count == 0)
            {
                // The counter and fallObject are hidden before the fall starts.
                this.counter.SetActive(false);
                this.fallObject.SetActive(false);
                StartFall();
            }
        }

        /// <summary>歩けなくなり、乗っているキャラも落とす</summary>
        public void StartFall()
        {
            this.falling = true;
            this.isMove = false;
            // Works on a copy of both lists, so the loop is not affected if changing an actor's
            // state edits them.
            var actors = new List<HumanActor>(this.charaWhiteList);
            actors.AddRange(this.charaBlackList);
            foreach (var actor in actors)
            {
                // Actors already falling are skipped so their fall is not restarted.
                if (actor.currentState != HumanActor.State.Fall)
                {
                    actor.ChangeState(HumanActor.State.Fall);
                }
            }
        }

        /// <summary>落下中の床の表示を下げていく</summary>
        public void OnUpdate()
        {
            // A tile without a view still becomes unwalkable; only the animation is skipped.
            if (!this.falling || this.fallDepth >= FallDepthMax || this.tileView == null)
            {
                return;
            }
            // The speed grows by 5 per second, so the depth is about 2.5·t² and reaches 3 after
            // roughly 1.1 seconds, when the view is hidden.
            this.fallSpeed += 5f * Time.deltaTime;
            this.fallDepth += this.fallSpeed * Time.deltaTime;
            this.tileView.cachedTransform.localPosition = QuarterView.Instance.DataToQuarterPosition(this.position + new Vector3(0f, 0f, -this.fallDepth));
            if (this.fallDepth >= FallDepthMax)
            {
                this.tileView.SetActive(false);
            }
        }
    }
}
