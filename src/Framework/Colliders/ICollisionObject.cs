/*
 * Describes what CollisionManager reads from a collidable each update (attribute, position,
 * enabled flag) and the callback it invokes on a hit.
 */
using UnityEngine;

namespace Client.Framework.Colliders
{
    /// <summary>
    /// CollisionManagerに登録して当たりを受け取るもの(collisionEnabledがfalseの間は調べない)
    /// </summary>
    public interface ICollisionObject
    {
        CollisionConfig.AttributeType attribute { get; }

        Vector3 collisionPosition { get; }

        bool collisionEnabled { get; }

        void OnCollision(ICollisionObject other);
    }
}
