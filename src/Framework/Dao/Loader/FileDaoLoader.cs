/*
 * Keeps master data as JSON files in a Masters folder under persistentDataPath. Initialize creates
 * the folder, the two Save methods copy TextAssets bundled in Resources/Masters into it, and
 * LoadJson reads a file back. Each of those three methods does its file work and calls its
 * callback before it returns.
 */
using System;
using System.IO;
using UnityEngine;

namespace Client.Framework.Dao.Loader
{
    /// <summary>マスタデータをデバイスの persistentDataPath/Masters にJSONファイルとして読み書きします。</summary>
    public class FileDaoLoader : IDaoLoader
    {
        /// <summary>アプリに同梱したマスタのResources内フォルダ</summary>
        private const string MasterFolder = "Masters";

        public void Initialize()
        {
            // CreateDirectory does nothing if the folder already exists. The Save methods need the
            // folder because WriteAllText does not create folders.
            Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, MasterFolder));
        }

        public string GetFilePath(string fileName)
        {
            // For example, "ItemMaster" maps to persistentDataPath/Masters/ItemMaster.json.
            return Path.Combine(Application.persistentDataPath, MasterFolder, fileName + ".json");
        }

        public bool ExistFile(string fileName)
        {
            return File.Exists(this.GetFilePath(fileName));
        }

        /// <summary>同梱した全マスタをデバイスに保存します。</summary>
        public void SaveRootMaster(Action<bool> onCompleted)
        {
            foreach (var asset in Resources.LoadAll<TextAsset>(MasterFolder))
            {
                // Each asset is written under its asset name and overwrites any older file of that
                // name; files with no bundled counterpart stay as they are.
                File.WriteAllText(this.GetFilePath(asset.name), asset.text);
            }
            onCompleted(true);
        }

        /// <summary>同梱したマスタを1つデバイスに保存します。無ければfalseを返します。</summary>
        public void SaveMaster(string file, Action<bool> onCompleted)
        {
            var asset = Resources.Load<TextAsset>(MasterFolder + "/" + file);
            if (asset == null)
            {
                onCompleted(false);
                return;
            }
            File.WriteAllText(this.GetFilePath(file), asset.text);
            onCompleted(true);
        }

        /// <summary>保存済みのマスタを読み込みます。無ければnullを返します。</summary>
        public void LoadJson(string masterName, Action<string> onLoaded)
        {
            // A missing file gives null rather than an exception.
            onLoaded(this.ExistFile(masterName) ? File.ReadAllText(this.GetFilePath(masterName)) : null);
        }
    }
}
