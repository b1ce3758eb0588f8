/*
 * App-wide constants: the bundle id, the store URL built from it, the names used as PlayerPrefs
 * keys, and a video ad type.
 */
namespace Client.Game
{
    /// <summary>ゲーム全体の定数情報を定義しています。</summary>
    public static class GameConfig
    {
        /// <summary>バンドルID</summary>
        public const string BundleId = "com.example.infection";

        /// <summary>ストアのアプリページURL</summary>
        public const string StoreURL = "https://store.example/apps/details?id=" + BundleId;

        /// <summary>PlayerPrefsの保存キー</summary>
        public enum SaveKey
        {
            /// <summary>
            /// Keys are stored by their enum name (ResultContainer saves points under
            /// CurrentPoint.ToString()), so renaming a member changes the stored key and leaves
            /// earlier saved data unread.
            /// </summary>
            CurrentPoint,
            BloodEffectOff,
            MovieInterval,
            FastItemCount,
            FastEnable,
            RemoveAd,
            AndroidReview,
            TotalInfectCount,
            ReplayMode,
            StartUp,
            NewStageProgress,
            BuiedCubeItem,
            CurrentBgSheetIndex,
            OpenInfoDialog,
            YoyakuPresent,
            MaterForceUpdated,
        }

        /// <summary>動画広告の種類</summary>
        public enum AnalyticsVideoType
        {
            MovieHealHeart,
        }
    }
}
