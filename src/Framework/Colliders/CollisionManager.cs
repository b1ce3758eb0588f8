/*
 * Finds touching pairs of registered circle objects on each update and notifies both sides.
 * Initialize sets the grid and clears all objects and attribute pairs, so it must run before Add,
 * SetAttribute and OnUpdate. OnUpdate takes the enabled objects and computes each one's cell once.
 * It then tests every pair, skipping pairs more than one cell apart or whose attribute pairing is
 * off.
 */
using System.Collections.Generic;
using UnityEngine;
using Client.Framework.Core;

namespace Client.Framework.Colliders
{
    /// <summary>
    /// 円の当たり判定。範囲をdivision×divisionの区画に分け、隣り合う区画にいて
    /// 属性の組み合わせが有効なもの同士が半径以内に入ったら両方に知らせる
    /// </summary>
    public class CollisionManager : SceneSingleton<CollisionManager>
    {
        /// <summary>当たりの半径</summary>
        const float Radius = 0.6f;

        int division;
        Rect area;
        bool[,] attributeTable;
        List<ICollisionObject> objectList = new List<ICollisionObject>();

        public void Initialize(int division, Rect area)
        {
            this.division = division;
            this.area = area;
            this.objectList.Clear();
            // A fresh table leaves every attribute pair off until SetAttribute turns it on.
            this.attributeTable = new bool[(int)CollisionConfig.AttributeType.Num, (int)CollisionConfig.AttributeType.Num];
        }

        /// <summary>属性aとbの当たりを有効/無効にする(向きは問わない)</summary>
        public void SetAttribute(CollisionConfig.AttributeType a, CollisionConfig.AttributeType b, bool on)
        {
            this.attributeTable[(int)a, (int)b] = on;
            this.attributeTable[(int)b, (int)a] = on;
        }

        public void Add(ICollisionObject obj)
        {
            this.objectList.Add(obj);
        }

        public void OnUpdate()
        {
            var activeList = this.objectList.FindAll(obj => obj.collisionEnabled);
            // Cells come from the positions at the start of the update and are not recomputed
            // after collision handlers run.
            var cellList = activeList.ConvertAll(obj => _GetCell(obj.collisionPosition));
            for (int i = 0; i < activeList.Count; ++i)
            {
                for (int j = i + 1; j < activeList.Count; ++j)
                {
                    var a = activeList[i];
                    var b = activeList[j];
                    // 離れた区画と、先の当たりで状態が変わったものは調べない
                    if (Mathf.Abs(cellList[i].x - cellList[j].x) > 1 || Mathf.Abs(cellList[i].y - cellList[j].y) > 1
                        || !this.attributeTable[(int)a.attribute, (int)b.attribute] || !a.collisionEnabled || !b.collisionEnabled)
                    {
                        continue;
                    }
                    Vector3 delta = a.collisionPosition - b.collisionPosition;
                    // Distance uses x and y only, so z is ignored; a radius of 0.6 gives a squared
                    // threshold of 0.36.
                    if (delta.x * delta.x + delta.y * delta.y <= Radius * Radius)
                    {
                        a.OnCollision(b);
                        b.OnCollision(a);
                    }
                }
            }
        }

        Vector2 _GetCell(Vector3 position)
        {
            // Example: with area x 0, width 10 and division 5, position x 4.3 gives 4.3*5/10 =
            // 2.15, which is cell 2; the int cast truncates toward zero.
            return new Vector2((int)((position.x - this.area.x) * this.division / this.area.width),
                               (int)((position.y - this.area.y) * this.division / this.area.height));
        }
    }
}
