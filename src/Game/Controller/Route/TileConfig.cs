using UnityEngine;

namespace Client.Game.Controller.Route
{
    /// <summary>
    /// タイルの表示と設定の定数
    /// </summary>
    public static class TileConfig
    {
        /// <summary>町人が矢印に従ったときの矢印の色</summary>
        public static readonly Color ArrowColor = new Color(1f, 0.35f, 0.35f);

        /// <summary>町人がいなくなった部屋の床の色</summary>
        public static readonly Color AttackColor = new Color(0.8f, 0.1f, 0.1f, 0.6f);

        /// <summary>町人が避難するストップ床の色</summary>
        public static readonly Color EscapeColor = new Color(0.2f, 0.6f, 1f, 0.6f);

        /// <summary>カウンター床が落ちるまでに通れる回数</summary>
        public const int CounterCount = 3;
    }
}
