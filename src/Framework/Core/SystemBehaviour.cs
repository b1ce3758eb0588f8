/*
 * Base for game objects. It adds an overridable Initialize hook, a reset of the local transform,
 * and shortcuts to set and read the object's own active flag.
 */
using UnityEngine;
using Client.Framework.Behaviours;

namespace Client.Framework.Core
{
    /// <summary>ゲーム内オブジェクトの基底クラスです。</summary>
    public class SystemBehaviour : TransformBehaviour
    {
        /// <summary>初期化処理を行います。派生クラスで実装します。</summary>
        public virtual void Initialize()
        {
        }

        /// <summary>ローカル座標を原点、スケールを1、回転なしに戻します。</summary>
        public void InitializeTransform()
        {
            this.cachedTransform.localPosition = Vector3.zero;
            this.cachedTransform.localScale = Vector3.one;
            this.cachedTransform.localRotation = Quaternion.identity;
        }

        public void SetActive(bool active)
        {
            this.gameObject.SetActive(active);
        }

        public bool IsActive()
        {
            // activeSelf reflects only this object's own flag, so it is true even while a parent
            // is inactive.
            return this.gameObject.activeSelf;
        }
    }
}
