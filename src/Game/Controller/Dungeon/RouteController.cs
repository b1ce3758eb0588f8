/*
 * Owns the tile grid that actors walk on. CreateWorld must run first: it sizes the grid and maps
 * each bg-layer serial number to Tile flags. CreateFloor then fills one z layer, links neighbours,
 * portals and rooms, and computes the camera area. Actor states query GetTile and GetNextDir, and
 * OnUpdate ticks every tile's fall animation. The player's route log keeps visited tiles, each
 * with a pooled pin, so WindUpRouteLog can step back. OnInfected turns a room perfect once it has
 * no walking white actor left.
 */
using System.Collections.Generic;
using UnityEngine;
using Client.Framework.Core;
using Client.Framework.Pools;
using Client.Game.Controller.Actors;
using Client.Game.Controller.Route;

namespace Client.Game.Controller.Dungeon
{
    /// <summary>
    /// 床(Tile)でできた世界。歩けるルート、部屋、ポータル、プレイヤーの移動ログ、血のエフェクトを持つ
    /// </summary>
    public class RouteController
    {
        /// <summary>行き止まりで先に曲がる向き</summary>
        public enum RouteType
        {
            Right,
            /// <summary>
            /// Left swaps the second and third tries that GetNextDir makes.
            /// </summary>
            Left,
        }

        /// <summary>床が2x2以上に広がった部屋。rectはマスの縁を囲む</summary>
        public class Room
        {
            public Rect rect;
            public List<Tile> tiles = new List<Tile>();
            /// <summary>
            /// Only OnInfected sets this, and nothing here clears it, so each room can turn perfect
            /// at most once.
            /// </summary>
            public bool perfect;
        }

        public Tile[] tiles = new Tile[0];
        public Room parfectRoom;
        /// <summary>
        /// Set to 2 by OnInfected and counted down to 0 by OnUpdate.
        /// </summary>
        public float parfectRoomTime;
        /// <summary>
        /// The floor's bounding-box centre in quarter-view coordinates, with z forced to -10.
        /// </summary>
        public Vector3 areaDrawCenterPosition;
        /// <summary>
        /// Half the horizontal screen width of the floor area once rotated by -45 degrees.
        /// </summary>
        public float areaDrawMaxSize = 1f;
        public List<GameObject> effectBloodList = new List<GameObject>();
        /// <summary>
        /// Not set in this class. While it is true, WindUpRouteLog does nothing and HumanFallState
        /// skips its sound and the playerDead update.
        /// </summary>
        public bool falling;
        public bool playerDead;

        int width;
        int height;
        int depth;
        RouteType routeType;
        List<Room> roomList = new List<Room>();
        /// <summary>
        /// Maps a serial number to its Tile flag bits.
        /// </summary>
        Dictionary<int, int> serialFlags = new Dictionary<int, int>();
        bool bloodEffect = true;
        /// <summary>
        /// routeLogList and routePinList run in parallel: entry i of one matches pin i of the
        /// other.
        /// </summary>
        List<Tile> routeLogList = new List<Tile>();
        List<GameObject> routePinList = new List<GameObject>();

        /// <summary>
        /// width×height×depthのマスを作る。残りはbgレイヤーの通し番号で、
        /// 穴、床、矢印の分かれ道、出口、ストップ、カウンター、ポータルの順。どれでもない番号は穴
        /// </summary>
        public void CreateWorld(int width, int height, int depth, int noneId, int floorId, int arrowId, int exitId, int stopId, int counterId, int portalId)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
            int[] ids = new int[] { noneId, floorId, arrowId, exitId, stopId, counterId, portalId };
            int[] flags = new int[] { 0, 0, Tile.FlagArrow, Tile.FlagExit, Tile.FlagStop, Tile.FlagCounter, Tile.FlagPortal };
            this.serialFlags[noneId] = 0;
            for (int i = 1; i < ids.Length; ++i)
            {
                // Every id except noneId gets FlagFloor plus its own bit, and floorId gets
                // FlagFloor alone. If two ids are equal, the later one in the array wins.
                this.serialFlags[ids[i]] = Tile.FlagFloor | flags[i];
            }
            this.tiles = new Tile[width * height * depth];
            for (int i = 0; i < this.tiles.Length; ++i)
            {
                // Index i unpacks row by row. For example, with width 4 and height 3, i = 17 gives
                // x = 1, y = (17 / 4) % 3 = 1 and z = 17 / 12 = 1, which matches GetTile's formula
                // (1·3 + 1)·4 + 1 = 17.
                this.tiles[i] = new Tile(new Vector3(i % width, i / width % height, i / (width * height)));
            }
        }

        /// <summary>
        /// 高さzの床を通し番号の並び(行ごと)から作り、隣、部屋、ポータル、表示範囲を決める
        /// </summary>
        public void CreateFloor(List<int> attributes, int z, RouteType routeType)
        {
            this.routeType = routeType;
            var floorList = new List<Tile>();
            var portalList = new List<Tile>();
            for (int i = 0; i < attributes.Count; ++i)
            {
                // The attributes are read row by row from the start of layer z.
                Tile tile = this.tiles[z * this.width * this.height + i];
                int flag;
                this.serialFlags.TryGetValue(attributes[i], out flag);
                tile.flag = flag;
                tile.isMove = flag != 0;
                // Counter tiles start from TileConfig.CounterCount, and every other tile starts
                // from 0.
                tile.count = Utility.IsBit(flag, Tile.FlagCounter) ? TileConfig.CounterCount : 0;
                for (int dir = 0; dir < 4; ++dir)
                {
                    // The direction vectors have z = 0, so neighbours always lie in the same
                    // layer, and a neighbour outside the map is stored as null.
                    tile.nextTiles[dir] = GetTile(tile.position + Dir.Dir2Vector(dir));
                }
                if (tile.isMove)
                {
                    floorList.Add(tile);
                }
                if (Utility.IsBit(flag, Tile.FlagPortal))
                {
                    portalList.Add(tile);
                }
            }

            // ポータルは見つけた順に次のポータルへつながる(最後は最初へ)
            for (int i = 0; i < portalList.Count; ++i)
            {
                // A single portal links to itself, and with no portals the loop does nothing.
                portalList[i].portalTile = portalList[(i + 1) % portalList.Count];
            }

            // 2x2の床の塊に含まれるマスは部屋
            foreach (var tile in floorList)
            {
                Tile right = tile.GetNextTile(1);
                Tile up = tile.GetNextTile(0);
                // The tile is taken as the lower-left corner of a 2x2 block. Because both up and
                // right exist, the diagonal cell above right is inside the map too.
                if (right != null && up != null && right.isMove && up.isMove && right.GetNextTile(0).isMove)
                {
                    tile.flag |= Tile.FlagRoom;
                    right.flag |= Tile.FlagRoom;
                    up.flag |= Tile.FlagRoom;
                    right.GetNextTile(0).flag |= Tile.FlagRoom;
                }
            }
            // Rooms are grouped only after every 2x2 block has set its FlagRoom bits.
            _CreateRooms(floorList);

            Rect area = _GetBounds(floorList);
            this.areaDrawCenterPosition = QuarterView.Instance.DataToQuarterPosition(new Vector3(area.x + area.width * 0.5f, area.y + area.height * 0.5f, 0f));
            this.areaDrawCenterPosition.z = -10f;
            // For example, a 4x2 area becomes (4.5, 2.5). Rotated by -45 degrees its x is about
            // 4.95, so areaDrawMaxSize is about 2.47.
            var size = Quaternion.Euler(new Vector3(0f, 0f, -45f)) * new Vector3(area.width + 0.5f, area.height + 0.5f, 0f);
            this.areaDrawMaxSize = Mathf.Abs(size.x) * 0.5f;
        }

        /// <summary>つながった部屋のマスを1つの部屋にまとめる</summary>
        void _CreateRooms(List<Tile> floorList)
        {
            // The done set is shared across every start tile, so each room tile joins exactly one
            // room through a breadth-first search over its four neighbours.
            var done = new HashSet<Tile>();
            foreach (var start in floorList)
            {
                if (!Utility.IsBit(start.flag, Tile.FlagRoom) || done.Contains(start))
                {
                    continue;
                }
                var room = new Room();
                var open = new Queue<Tile>();
                open.Enqueue(start);
                done.Add(start);
                while (open.Count > 0)
                {
                    Tile tile = open.Dequeue();
                    room.tiles.Add(tile);
                    foreach (var next in tile.nextTiles)
                    {
                        // HashSet.Add returns false for a tile already seen, so this one call both
                        // checks the tile and marks it.
                        if (next != null && Utility.IsBit(next.flag, Tile.FlagRoom) && done.Add(next))
                        {
                            open.Enqueue(next);
                        }
                    }
                }
                room.rect = _GetBounds(room.tiles);
                this.roomList.Add(room);
            }
        }

        /// <summary>マスの縁を囲む範囲</summary>
        Rect _GetBounds(List<Tile> tileList)
        {
            float minX = this.width, minY = this.height, maxX = 0f, maxY = 0f;
            foreach (var tile in tileList)
            {
                minX = Mathf.Min(minX, tile.position.x);
                minY = Mathf.Min(minY, tile.position.y);
                maxX = Mathf.Max(maxX, tile.position.x);
                maxY = Mathf.Max(maxY, tile.position.y);
            }
            // Widens the bounds by half a cell on every side. For example, tiles with x from 2 to
            // 4 and y = 1 give Rect(1.5, 0.5, 3, 1).
            return new Rect(minX - 0.5f, minY - 0.5f, maxX - minX + 1f, maxY - minY + 1f);
        }

        /// <summary>マスを返す。マップの外はnull</summary>
        public Tile GetTile(int x, int y, int z = 0)
        {
            if (x < 0 || y < 0 || z < 0 || x >= this.width || y >= this.height || z >= this.depth)
            {
                return null;
            }
            return this.tiles[(z * this.height + y) * this.width + x];
        }

        public Tile GetTile(Vector3 position)
        {
            // Rounds to the nearest cell, so a position on the way between two tiles maps to the
            // closer one.
            return GetTile(Mathf.RoundToInt(position.x), Mathf.RoundToInt(position.y), Mathf.RoundToInt(position.z));
        }

        /// <summary>dirへ進む町人が次に進む向き(前、曲がる向き、反対、後ろの順で最初に歩ける方向)。無ければ-1</summary>
        public int GetNextDir(Tile tile, int dir)
        {
            int[] dirs = Dir.GetDirs(dir);
            if (this.routeType == RouteType.Left)
            {
                // For example, with dir 0 (up) the Right order is 0, 1, 3, 2 and the Left order is
                // 0, 3, 1, 2.
                dirs = new int[] { dirs[0], dirs[2], dirs[1], dirs[3] };
            }
            foreach (int next in dirs)
            {
                Tile nextTile = tile.GetNextTile(next);
                if (nextTile != null && nextTile.isMove)
                {
                    return next;
                }
            }
            return -1;
        }

        public void OnUpdate()
        {
            this.parfectRoomTime = Mathf.Max(0f, this.parfectRoomTime - Time.deltaTime);
            foreach (var tile in this.tiles)
            {
                tile.OnUpdate();
            }
        }

        /// <summary>血のエフェクトの表示を切り替える(出ている血にも反映)</summary>
        public void SetBloodEffect(bool on)
        {
            this.bloodEffect = on;
            foreach (var blood in this.effectBloodList)
            {
                // Blood already on screen is shown or hidden at once, and AddBlood adds no new
                // blood while the effect is off.
                blood.SetActive(on);
            }
        }

        /// <summary>感染した場所に血を残す</summary>
        public void AddBlood(Vector3 position)
        {
            if (!this.bloodEffect)
            {
                return;
            }
            var blood = new GameObject("Blood");
            blood.AddComponent<SpriteRenderer>().sprite = GameSingleton<ResourceManager>.Instance.GetSprite("Sprites/Effects/effectSheet", "blood");
            blood.transform.SetParent(SceneSingleton<HumanActorManager>.Instance.objectRoot);
            // The -0.01 z places the sprite just in front of the tile, since a smaller z is nearer
            // the viewer.
            blood.transform.localPosition = QuarterView.Instance.DataToQuarterPosition(position) + Vector3.forward * -0.01f;
            this.effectBloodList.Add(blood);
        }

        /// <summary>プレイヤーが離れたマスを記録してピンを立てる</summary>
        public void AddRouteLog(Tile tile)
        {
            // Pins come from the ObjectPool and go back to it in WindUpRouteLog.
            var pin = SceneSingleton<ObjectPool>.Instance.CreateGameObject(GameSingleton<ResourceManager>.Instance.Get<GameObject>("Prefabs/RoutePin"));
            pin.transform.SetParent(SceneSingleton<HumanActorManager>.Instance.objectRoot);
            pin.transform.localPosition = QuarterView.Instance.DataToQuarterPosition(tile.position) + Vector3.forward * -0.01f;
            this.routeLogList.Add(tile);
            this.routePinList.Add(pin);
        }

        /// <summary>プレイヤーを記録の1つ前のマスへ戻す(落ちたマスへは戻らない)</summary>
        public void WindUpRouteLog()
        {
            int last = this.routeLogList.Count - 1;
            if (last < 0 || this.falling)
            {
                return;
            }
            Tile tile = this.routeLogList[last];
            this.routeLogList.RemoveAt(last);
            // The pin is released at the same index as the log entry, which keeps the two lists
            // aligned.
            SceneSingleton<ObjectPool>.Instance.DestroyPool(this.routePinList[last]);
            this.routePinList.RemoveAt(last);
            // An entry whose tile is no longer walkable is still used up, so one call can end
            // without moving the player.
            if (tile.isMove)
            {
                SceneSingleton<HumanActorManager>.Instance.inputActor.WindUp(tile);
            }
        }

        /// <summary>感染が起きた部屋に歩いている町人がいなくなったら、部屋を塗ってカメラを向ける</summary>
        public void OnInfected(Tile tile)
        {
            foreach (var room in this.roomList)
            {
                // Rooms share no tiles, so at most one room can match the infected tile.
                if (room.perfect || !room.tiles.Contains(tile))
                {
                    continue;
                }
                // Any white actor still walking on any tile of the room ends the whole method.
                if (room.tiles.Exists(roomTile => roomTile.charaWhiteList.Exists(actor => actor.currentState == HumanActor.State.Walk)))
                {
                    return;
                }
                room.perfect = true;
                this.parfectRoom = room;
                this.parfectRoomTime = 2f;
                foreach (var roomTile in room.tiles)
                {
                    // Every tile of the room shows its stopObject.
                    roomTile.stopObject.SetActive(true);
                }
            }
        }
    }
}
