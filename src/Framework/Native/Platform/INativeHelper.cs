using System;

namespace Client.Framework.Native.Platform
{
    /// <summary>
    /// ネイティブアプリケーション実行するためのヘルパー機能を定義しています。
    /// </summary>
    public interface INativeHelper
    {
        /// <summary>
        /// バイブレーションを振動させます。
        /// </summary>
        void Vibration();

        /// <summary>
        /// ローカルに通知します。
        /// </summary>
        /// <param name="comment">通知用メッセージ</param>
        /// <param name="dateTime">通知時刻</param>
        void SetLocalNotification(string comment, DateTime dateTime);

        /// <summary>
        /// ローカルに通知したプロセスを中止します。
        /// </summary>
        void ClearLocalNitification();

        /// <summary>
        /// Twitterを呼び出します。
        /// </summary>
        /// <param name="text">投下テキスト</param>
        /// <param name="url">記事へのリンク</param>
        /// <param name="img_file">投稿画像ID</param>
        /// <param name="callback_obj">ゲームオブジェクト名称(コールバック)</param>
        /// <param name="callback_method">メソッド(コールバック)</param>
        void Tweet(string text, string url, string img_file, string callback_obj, string callback_method);

        /// <summary>
        /// アプリケーションバージョンを取得します。
        /// </summary>
        /// <returns>バージョン</returns>
        string GetVersion();

        /// <summary>
        /// 処理中の画面をキャプチャーして、写真フォルダに保存します。
        /// </summary>
        /// <param name="path">保存先</param>
        void SaveCameraRoll(string path);
    }
}
