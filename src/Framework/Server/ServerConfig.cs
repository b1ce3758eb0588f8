namespace Client.Framework.Server
{
    /// <summary>
    /// サーバ処理に関する定数情報を定義しています。
    /// </summary>
    public static class ServerConfig
    {
        #region 定数

        /// <summary>デバイスタイプ</summary>
        public enum DeviceType
        {
            /// <summary>未設定</summary>
            none,
            /// <summary>iOS</summary>
            ios,
            /// <summary>Android</summary>
            android,
        }

        /// <summary>
        /// サーバ情報発行対象デバイス情報
        /// </summary>
        public const DeviceType Device = DeviceType.android;    // ←切り替える。

        /// <summary>
        /// サーバベースURL
        /// </summary>
        public const string BaseURL = "https://api.example/api/";

        /// <summary>
        /// お問い合わせURL
        /// </summary>
        public const string FormURL = "https://docs.google.com/forms/d/e/YOUR_FORM_ID/viewform?usp=pp_url&entry.1329342297={0}&entry.1739631345={1}&entry.1511705665={2}";

        /// <summary>
        /// お問い合わせリダイレクトURL
        /// </summary>
        public const string RedirectURL = "contact.example/form";

        /// <summary>強制アップデートAPI</summary>
        public const string ForceUpdateAPI = "common/forceupdate.php";

        /// <summary>クレジットID作成API</summary>
        public const string CreateUserIdAPI = "common/create_userid.php";

        /// <summary>課金チェックAPI</summary>
        public const string OperationCoinCheckAPI = "common/operationgemcheck.php";

        /// <summary>課金リストデリートAPI</summary>
        public const string OperationCoinDeleteAPI = "common/operationgemdelete.php";

        /// <summary>所有クレジット取得API</summary>
        public const string GemBalanceAPI = "common/getgembalance.php";

        /// <summary>コイン(課金)保存API</summary>
        public const string GemAdditionAPI = "common/gemaddition.php";

        /// <summary>所有クレジット設定API</summary>
        public const string GemSetAPI = "common/gemset.php";

        /// <summary>サーバセーブAPI</summary>
        public const string StageProgressAPI = "infection/stageprogress.php";

        /// <summary>サーバセーブAPI</summary>
        public const string StageProgress2API = "infection/stageprogress2.php";

        /// <summary>引継APIオープンチェック</summary>
        public const string OpenCheckAPI = "common/opencheck.php";

        /// <summary>引継APIコード生成</summary>
        public const string DeviceChangeGenerateAPI = "common/devicechangegenerate.php";

        /// <summary>引継APIデータ取得</summary>
        public const string DeviceChangeExecuteAPI = "common/devicechangeexecute.php";

        /// <summary>引継APIデータ削除</summary>
        public const string DeviceChangeDeleteAPI = "common/devciechangedelete.php";
        #endregion
    }
}
