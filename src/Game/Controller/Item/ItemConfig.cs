namespace Client.Game.Controller.Item
{
    /// <summary>
    /// アイテム(通貨として扱うゲーム内の内部データ)設定情報です。
    /// `パズル内で使っているアビリティ(アイテム)とは異なるので注意。
    /// </summary>
    public static class ItemConfig
    {
        /// <summary>アイテムID</summary>
        public enum ItemId
        {
            /// <summary>宝石(課金)</summary>
            Gem = 10,

            /// <summary>コイン</summary>
            Coin = 20,

            /// <summary>スタートアビリティ基底</summary>
            StartAbility = 100,

            /// <summary>スタートアビリティ(縦横消去)</summary>
            StartAbilityStripe = 100,

            /// <summary>スタートアビリティ(範囲)</summary>
            StartAbilityAround = 101,

            /// <summary>スタートアビリティ(レインボー)</summary>
            StartAbilityRaibow = 102,

            /// <summary>アビリティ基底</summary>
            Ability = 200,

            /// <summary>アビリティ手数+３</summary>
            AbilityAdd3 = 200,

            /// <summary>アビリティ縦消し</summary>
            AbilityStripeY = 201,

            /// <summary>アビリティ横消し</summary>
            AbilityStripeX = 202,

            /// <summary>アビリティ範囲消し</summary>
            AbilityAround = 203,

            /// <summary>アビリティ入れ替え</summary>
            AbilityReplace = 204,

            /// <summary>アビリティレインボー</summary>
            AbilityRainbow = 205,

            /// <summary>アビリティ回復</summary>
            AbilityAddHeart = 300,
        };

        /// <summary>スタート時のアビリティ数</summary>
        public const int StartAbilityCount = 3;

        /// <summary>ゲーム内でつかえるアビリティ数</summary>
        public const int GameAbilityCount = 6;

        /// <summary>ハート回復をGemで行う場合に必要なGem数</summary>
        public const int HealHeartGemCost = 3;

        /// <summary>手数+5にする場合に必要なGem数</summary>
        public const int Add5MoveGemCost = 5;

        /// <summary>手数+5として計算する場合</summary>
        public const int AddMoveCountByGem = 10;

        /// <summary>ガチャ回すのに必要なGem数</summary>
        public const int GachaGemCost = 10;

        /// <summary>ガチャ回すのに必要なコイン数</summary>
        public const int GachaCoinCost = 10;
    }
}
