/*
 * Stage settings for the puzzle; here only the clear conditions.
 */
namespace Client.Game
{
    /// <summary>パズルのステージ設定です。</summary>
    public class PuzzleParam
    {
        /// <summary>クリア条件（StartDialogの画像リストの並び）</summary>
        public enum ClearType
        {
            /// <summary>
            /// StartDialog matches images by position, so inserting a member shifts every later
            /// image.
            /// </summary>
            Score,
            GlassBox,
            Jelly,
            Diamond,
            Present,
        }
    }
}
