/*
 * Lazily provides one shared component of type T. Instance reuses the cached object or one found
 * in the scene, and otherwise creates a new GameObject that is kept across scene loads.
 */
using UnityEngine;

namespace Client.Framework.Core
{
    /// <summary>シーンをまたいで保持されるシングルトンです。</summary>
    public class GameSingleton<T> : MonoBehaviour where T : GameSingleton<T>
    {
        private static T instance;

        /// <summary>インスタンスを取得します。存在しなければ生成し、シーン読み込みで破棄されないようにします。</summary>
        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    // An object found here is not passed to DontDestroyOnLoad, so it lasts only as
                    // long as its scene.
                    instance = Object.FindObjectOfType<T>();
                }
                if (instance == null)
                {
                    var obj = new GameObject(typeof(T).Name);
                    Object.DontDestroyOnLoad(obj);
                    instance = obj.AddComponent<T>();
                }
                return instance;
            }
        }

        /// <summary>初期化処理を行います。派生クラスで実装します。</summary>
        public virtual void Initialize()
        {
        }
    }
}
