/*
 * Converts data coordinates into screen coordinates using the chip size.
 */
using UnityEngine;
using Client.Framework.Core;

namespace Client.Game.Controller.Route
{
    /// <summary>
    /// データ座標(x, y, 高さz)をクォータービューの表示座標に変換する。
    /// データを-45度回して縦をchipSize.yに潰し、手前ほどzが小さい
    /// </summary>
    public class QuarterView : Singleton<QuarterView>
    {
        public Vector2 chipSize = new Vector2(1f, 0.5f);

        public Vector3 DataToQuarterPosition(Vector3 position)
        {
            // For example, (1, 0, 0) maps to (0.5, -0.25, -0.1) and (0, 1, 0) maps to (0.5, 0.25,
            // 0.1). Each unit of height raises y by chipSize.y.
            return new Vector3((position.x + position.y) * this.chipSize.x * 0.5f,
                               (position.y - position.x) * this.chipSize.y * 0.5f + position.z * this.chipSize.y,
                               (position.y - position.x) * 0.1f);
        }
    }
}
