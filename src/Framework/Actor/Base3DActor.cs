/*
 * Base class for scene actors that hands each frame's update to a BaseFSM state object and carries
 * a unique ID, an active flag, a current tile and a self-destroy request flag. Initialize must run
 * first to assign the ID and parent the transform.
 */
using UnityEngine;
using Client.Framework.Behaviours;
using Client.Game.Controller.Route;

namespace Client.Framework.Actor
{
    public class Base3DActor : TransformBehaviour
    {
        // ユニークIDを生成するためのカウンタ
        static int incrementId = 1;
        public int uniqId;

        public bool active;    // アクティブフラグ

        public BaseFSM state;
        public Tile currentTile;

        // 自身を消して欲しいときtrueにするフラグ
        protected bool destroyRequest;

        public virtual void Initialize(Transform transform)
        {
            // IDs start at 1 and rise by one on each Initialize call across all actors, so
            // re-initializing an actor gives it a new ID.
            uniqId = incrementId++;
            active = true;
            destroyRequest = false;
            cachedTransform.SetParent(transform);
        }
        
        public virtual void OnUpdate()
        {
            // state must be assigned before the first OnUpdate call, otherwise this throws a
            // NullReferenceException.
            state.OnUpdate(this);
        }
    
        // 死んでいたらtrue
        public virtual bool IsDestory()
        {
            return destroyRequest;
        }

        /// <summary>
        /// The base actor reports the origin; subclasses override this to return a real position.
        /// </summary>
        public virtual Vector3 GetPosition()
        {
            return Vector3.zero;
        }
    
        // 自分自身を消してくれるリクエストを出しておく関数
        public virtual void SelfDestroyRequest(bool request = true)
        {
            // Passing false withdraws an earlier request, so IsDestory returns false again.
            destroyRequest = request;
        }

        // このオブジェクトにタッチした時に呼ばれる処理
        public virtual void OnTouchObject()
        {
        }
    }
}
