/*
 * Gives one component of type T per scene. Instance reuses the cached object, otherwise searches
 * the scene, and otherwise creates a plain GameObject without DontDestroyOnLoad, so that object
 * goes away with the scene.
 */
using UnityEngine;

namespace Client.Framework.Core
{
    /// <summary>現在のシーンに属するシングルトンです。シーンと共に破棄されます。</summary>
    public class SceneSingleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T instance;

        /// <summary>シーン内のインスタンスを取得します。存在しなければ生成します。</summary>
        public static T Instance
        {
            get
            {
                // After a scene unload the cached object is destroyed and Unity's == reports it as
                // null, so the next access finds or creates a new one.
                if (instance == null)
                {
                    instance = Object.FindObjectOfType<T>();
                }
                if (instance == null)
                {
                    instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
                return instance;
            }
        }
    }
}
