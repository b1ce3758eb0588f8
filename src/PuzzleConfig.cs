namespace Client
{
    /// <summary>
    /// パズルに関する設定情報です。
    /// </summary>
    public static class PuzzleConfig
    {
        /// <summary>消すことで獲得できるポイント</summary>
        public const int EracePoint = 30;

        /// <summary>アビリティ消去ポイント</summary>
        public const int AbilityEracePoint = 10;

        /// <summary>コンボ時獲得ポイント</summary>
        public const int ComboBonus = 10;

        /// <summary>プレゼント捕獲ポイント</summary>
        public const int PresentEracePoint = 500;

        /// <summary>ガラスボックス壊すと獲得できるポイント</summary>
        public const int GlassBoxBreakPoint = 100;

        /// <summary>ジェリー壊すと獲得できるポイント</summary>
        public const int JellyBreakPoint = 200;

        /// <summary>ダイアモンド獲得時のポイント</summary>
        public const int DiamondEracePoint = 3000;

        /// <summary>ゲーム上のボーナスポイント</summary>
        public const float BonusValue = 1.5f;

        /// <summary>アビリティの種類定義</summary>
        public enum AbilityItem
        {
            /// <summary>手数5増加</summary>
            FiveMove,

            /// <summary>1つ消去</summary>
            OneErase,

            /// <summary>縦に消去</summary>
            VerticalErase,

            /// <summary>横に消去</summary>
            HorizonErase,

            /// <summary>周りの敵、お邪魔オブジェを消去</summary>
            AroundErase,

            /// <summary>指定した色のアイテムを消去</summary>
            ColorErace,

            /// <summary>指定したアイテムを縦か横に一列消去</summary>
            ReplaceStripe,

            /// <summary>指定したアイテムの周り3×3を消去</summary>
            ReplaceAround,

            /// <summary>指定したアイテムと同じ色を全部消去</summary>
            ReplaceRainbow,
        }
    }
}
