/*
 * Converts direction numbers 0 to 3 into unit vectors and gives the order in which to try turns.
 */
using UnityEngine;

namespace Client.Game.Controller.Route
{
    /// <summary>
    /// 方向 0:上(+y) 1:右(+x) 2:下(-y) 3:左(-x)。時計回りに並ぶ
    /// </summary>
    public static class Dir
    {
        static readonly Vector3[] vectors = new Vector3[] { Vector3.up, Vector3.right, Vector3.down, Vector3.left };

        public static Vector3 Dir2Vector(int dir)
        {
            return vectors[dir];
        }

        /// <summary>dirへ進むときに試す順番：前、右、左、後ろ</summary>
        public static int[] GetDirs(int dir)
        {
            // For example, dir 3 (left) gives 3, 0, 2, 1: left, then up, then down, then right.
            return new int[] { dir, (dir + 1) % 4, (dir + 3) % 4, (dir + 2) % 4 };
        }
    }
}
