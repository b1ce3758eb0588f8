/*
 * Turns the JSON files written by the loader into typed master objects. Get<T> reads the file
 * named after the type once, deserializes it with LitJson and caches the result per type until
 * Clear empties the cache.
 */
using System;
using System.Collections.Generic;
using LitJson;
using Client.Framework.Core;
using Client.Framework.Dao.Loader;

namespace Client.Framework.Dao
{
    /// <summary>デバイスに保存したマスタデータを読み込み、型ごとに保持します。</summary>
    public class MasterManager : GameSingleton<MasterManager>
    {
        private IDaoLoader daoLoader;
        private Dictionary<Type, object> masters = new Dictionary<Type, object>();

        /// <summary>マスタの読み書きを行うローダー</summary>
        public IDaoLoader loader
        {
            get
            {
                // The FileDaoLoader is created and its folder prepared on first use, so Boot's
                // copy and every Get share one set-up loader.
                if (this.daoLoader == null)
                {
                    this.daoLoader = new FileDaoLoader();
                    this.daoLoader.Initialize();
                }
                return this.daoLoader;
            }
        }

        /// <summary>クラス名と同名のマスタを読み込んで返します。一度読んだものは保持します。</summary>
        public T Get<T>()
        {
            object master;
            if (!this.masters.TryGetValue(typeof(T), out master))
            {
                // The lambda assigns master before it is cached below because LoadJson calls back
                // before it returns.
                this.loader.LoadJson(typeof(T).Name, json => {
                    master = json == null ? null : (object)JsonMapper.ToObject<T>(json);
                });
                // A missing file caches null as well, so that type stays null until Clear.
                this.masters[typeof(T)] = master;
            }
            return (T)master;
        }

        /// <summary>保持しているマスタを破棄し、次回読み直します。</summary>
        public void Clear()
        {
            this.masters.Clear();
        }
    }
}
