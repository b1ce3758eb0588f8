/*
 * Reuses GameObjects per prefab within a scene. CreateGameObject pops an inactive object returned
 * for that prefab or instantiates a new one, and DestroyPool deactivates an object and pushes it
 * onto its prefab's stack. The prefabs map records the source of each instance, so DestroyPool
 * knows which stack to use.
 */
using System.Collections.Generic;
using UnityEngine;
using Client.Framework.Core;

namespace Client.Framework.Pools
{
    /// <summary>プレハブから作ったオブジェクトを使い回します。</summary>
    public class ObjectPool : SceneSingleton<ObjectPool>
    {
        /// <summary>プレハブごとの使っていないオブジェクト</summary>
        private Dictionary<GameObject, Stack<GameObject>> pools = new Dictionary<GameObject, Stack<GameObject>>();
        /// <summary>作ったオブジェクトの元のプレハブ</summary>
        private Dictionary<GameObject, GameObject> prefabs = new Dictionary<GameObject, GameObject>();

        /// <summary>プレハブのオブジェクトを有効にして返します。返却済みのものがあれば使い回します。</summary>
        public GameObject CreateGameObject(GameObject prefab)
        {
            Stack<GameObject> pool;
            GameObject obj = null;
            // Stacks are keyed by the prefab asset, so two different prefabs never share objects.
            if (this.pools.TryGetValue(prefab, out pool) && pool.Count > 0)
            {
                obj = pool.Pop();
                // 新しく作ったものと同じく親を外す（次の親の末尾に並ぶ）
                obj.transform.SetParent(null);
            }
            else
            {
                obj = (GameObject)Object.Instantiate(prefab);
                // Only objects created here are recorded, which is what lets DestroyPool pool them
                // later.
                this.prefabs[obj] = prefab;
            }
            obj.SetActive(true);
            return obj;
        }

        /// <summary>プレハブのオブジェクトを作り、そのコンポーネントTを返します。</summary>
        public T CreateGameObject<T>(GameObject prefab) where T : Component
        {
            return this.CreateGameObject(prefab).GetComponent<T>();
        }

        /// <summary>オブジェクトを無効にしてプールに戻します。</summary>
        public void DestroyPool(GameObject obj)
        {
            obj.SetActive(false);
            GameObject prefab;
            // An object this pool did not create is deactivated but not stored, so it is never
            // handed out again.
            if (!this.prefabs.TryGetValue(obj, out prefab))
            {
                return;
            }
            Stack<GameObject> pool;
            if (!this.pools.TryGetValue(prefab, out pool))
            {
                pool = new Stack<GameObject>();
                this.pools[prefab] = pool;
            }
            // The most recently returned object is the next one reused.
            pool.Push(obj);
        }
    }
}
