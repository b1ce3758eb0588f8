/*
 * Initial state of the ZombieScene state machine whose start and destroy handlers are empty, so
 * entering it does nothing.
 */
using Client.Framework.Core;
using Client.Framework.Scene;
using Client.Framework.InputDevice;

using UnityEngine;

namespace Client.Game.Scene.Zombie.State
{
	public class SceneInit : FSMState<ZombieScene>
	{
		public SceneInit()
		{
		}

		public override void OnStart(object param)
		{
		}

		public override void OnDestroy()
		{
		}
	}
}
