/*
 * Gives subclasses a transform property that reads the component's transform once and then reuses
 * it.
 */
using UnityEngine;

namespace Client.Framework.Behaviours
{
    /// <summary>Transformを保持するMonoBehaviourです。</summary>
    public class TransformBehaviour : MonoBehaviour
    {
        private Transform transformCache;

        /// <summary>キャッシュしたTransform</summary>
        public Transform cachedTransform
        {
            get
            {
                // Uses Unity's null check; the first access stores this.transform and later calls
                // return the stored reference.
                if (this.transformCache == null)
                {
                    this.transformCache = this.transform;
                }
                return this.transformCache;
            }
        }
    }
}
