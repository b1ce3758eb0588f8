using System;

namespace Client.Framework.Dao.Loader
{
    /// <summary>
    /// マスタデータ読み込み(IO)を行うクラスのインターフェイスです。
    /// </summary>
    public interface IDaoLoader
    {
        #region Public Methods

        /// <summary>
        /// 初期化処理を行います。
        /// </summary>
        void Initialize();

        /// <summary>
        /// ファイルパスを取得します。
        /// </summary>
        /// <returns>ファイルパス</returns>
        /// <param name="fileName">ファイル名称</param>
        string GetFilePath(string fileName);

        /// <summary>
        /// ファイルが存在するかをチェックします。
        /// </summary>
        /// <returns>「true」ファイルが存在する。「false」ファイルが存在しない。</returns>
        /// <param name="fileName">ファイル名称</param>
        bool ExistFile(string fileName);

        /// <summary>
        /// 設計情報解析済み情報をデバイスに保存します。
        /// </summary>
        /// <param name="onCompleted">コールバック</param>
        void SaveRootMaster(Action<bool> onCompleted);

        /// <summary>
        /// 設計情報をデバイスに保存します。
        /// </summary>
        /// <param name="file">ファイル名称</param>
        /// <param name="onCompleted">コールバック</param>
        void SaveMaster(string file, Action<bool> onCompleted);

        /// <summary>
        /// JSONファイルを読み込みます。
        /// </summary>
        /// <param name="masterName">ファイル(マスタ)名称</param>
        /// <param name="onLoaded">コールバック</param>
        void LoadJson(string masterName, Action<string> onLoaded);

        #endregion
    }
}
