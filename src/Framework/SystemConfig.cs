namespace Client.Framework
{
    /// <summary>
    /// システム情報に関する定数情報を定義しています。
    /// </summary>
    public static class SystemConfig
    {
        /// <summary>Unity上のスプライトが1Unit時のピクセル単位</summary>
        public const float SpritePixelToUnits = 0.01f;

        /// <summary>
        /// デフォルトのCanvas高さ
        /// </summary>
        public const float DefaultScreenHeight = 1136.0f;
    }
}
