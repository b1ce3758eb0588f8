namespace Client.Framework.Colliders
{
    /// <summary>
    /// アクションシステムに関する定数情報を定義しています。
    /// </summary>
    public static class CollisionConfig
    {
        /// <summary>
        /// 属性情報定義
        /// </summary>
        public enum AttributeType
        {
            /// <summary>NONE属性</summary>
            None,
            /// <summary>プレイヤー属性</summary>
            White,
            /// <summary>敵属性</summary>
            Black,
            /// <summary>ロボット属性</summary>
            Robot,
            /// <summary>VS数</summary>
            Num,
        }
        
        /// <summary>
        /// 形状情報定義
        /// </summary>
        public enum ShapeType
        {
            /// <summary>NONE形状</summary>
            None,
            /// <summary>円</summary>
            Circle,
            /// <summary>VS数</summary>
            Num,
        }
    }
}
