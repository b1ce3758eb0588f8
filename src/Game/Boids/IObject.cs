/*
 * Lets an implementing type expose a Unity Vector3 position that can be read and written.
 */
using UnityEngine;

namespace Client.Game.Boids
{
    public interface IObject
    {
        Vector3 Position { get; set; }
    }
}
