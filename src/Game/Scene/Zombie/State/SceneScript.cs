/*
 * Plays the script labelled "GameSceneStage" plus the current stage number with an empty
 * completion callback. SceneScenario enters this state only when that label exists.
 */
using UnityEngine;
using Client.Framework.Core;
using Client.Framework.Scene;
using Client.Framework.Scripts;
using Client.Framework.InputDevice;
using Client.Framework.Sounds;
using Client.Game.Controller.Actors;
using Client.Game.Controller.Route;

namespace Client.Game.Scene.Zombie.State
{
	public class SceneScript : FSMState<ZombieScene>
	{
		public override void OnStart(object param)
		{
			string label = "GameSceneStage" + entity.currentStage.ToString();

			ScriptEngine.Instance.Play(label, () =>
			{
			});
		}

		public override void OnDestroy()
		{

		}
	}
}
