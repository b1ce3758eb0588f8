using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	/// <summary>
	/// Does the Unity editor's part: a scene is one root object holding the scene's components, and every
	/// serialized field of a Unity type that nothing set gets a placeholder (or the prefab the table names).
	/// </summary>
	public static class SceneBuilder
	{
		public static readonly Assembly GameAssembly = typeof(Client.Game.Scene.SceneBase).Assembly;

		/// <summary>Scene name → the components its root object holds.</summary>
		public static readonly Dictionary<string, string[]> Scenes = new Dictionary<string, string[]>
		{
			["BootScene"] = new[] { "Client.Game.Scene.BootScene" },
			["TitleScene"] = new[] { "Client.Game.Scene.TitleScene", "Client.Game.Scene.Zombie.TitleSceneDebug" },
			["StageSelectScene"] = new[] { "Client.Game.Scene.StageSelectScene", "Client.Game.Scene.Zombie.StageSelectSceneDebug" },
			["ZombieScene"] = new[] { "Client.Game.Scene.Zombie.ZombieScene" },
			["OpeningScene"] = new[] { "Client.Game.Scene.OpeningScene" },
			["EndingScene"] = new[] { "Client.Game.Scene.EndingScene" },
		};

		/// <summary>Prefab field → what its prefab carries: "Type" on its root, "a/b:Type" on a child at that path.
		/// Another "...Prefab" field carries the type named like it without "Prefab" (effectCounterPrefab), if any.</summary>
		public static readonly Dictionary<string, string[]> Prefabs = new Dictionary<string, string[]>
		{
			["zombiePrefab"] = new[] { "HumanActor" },
			["framePrefab"] = new[] { "StageFrameContainer" },
			["stageSheetPrefab"] = new[] { "SystemBehaviour" },
			["effectArrowPrefab"] = new[] { "SpriteRenderer" },
			["effectStopPrefab"] = new[] { "SpriteRenderer" },
			["effectWarpPrefab"] = new[] { "SpriteRenderer" },
			["inputHumanArrowPrefab"] = new[] { "Position/ArrowSprite:SpriteRenderer" },
			["dollPrefab"] = new[] { "AnimationObserver", "Body:SkinnedMeshRenderer" },
			["InventoryNonRecievedButtonPrefab"] = new[] { "InventoryButtonList" },
			["InventoryRecievedButtonPrefab"] = new[] { "InventoryButtonList" },
		};

		/// <summary>List fields holding other than the usual 3 placeholders (MenuContainer: one label per ButtonType,
		/// StartDialog: one image per ClearType).</summary>
		public static readonly Dictionary<string, int> ListCounts = new Dictionary<string, int> { ["buttonList"] = 8, ["itemListPrefab"] = Enum.GetValues(typeof(Client.Game.PuzzleParam.ClearType)).Length };

		/// <summary>Fields whose object a scene holds hidden; components deriving from AnimationDialog start hidden too.</summary>
		public static readonly HashSet<string> Hidden = new HashSet<string> { "debugMenu", "openingBg", "menuRoot", "root", "stageSelectMenuContainer", "resultContainer", "startTelop", "failedTelop", "clearTelop" };

		/// <summary>Where a missing class is reported.</summary>
		public static TextWriter Log = TextWriter.Null;

		/// <summary>EngineLoop's scene builder: one root object named after the scene, filled, then activated.</summary>
		public static void Build(string scene)
		{
			var root = new GameObject(scene);
			root.SetActive(false);
			foreach (string typeName in Scenes.TryGetValue(scene, out string[] names) ? names : new[] { scene })
			{
				Type type = FindType(typeName);
				if (type == null)
				{
					Log.WriteLine("error: scene " + scene + ": class " + typeName + " is missing");
					continue;
				}
				Fill(root.AddComponent(type), 0);
			}
			root.SetActive(true);
		}

		/// <summary>The `add` command: a root object holding the filled component, as a scene would hold it.</summary>
		public static Component Add(Type type)
		{
			var root = new GameObject(type.Name);
			root.SetActive(false);
			Component component = root.AddComponent(type);
			Fill(component, 0);
			root.SetActive(!StartsHidden(type));
			return component;
		}

		/// <summary>A component type of the game (full name, or short name in any case), else of the engine.</summary>
		public static Type FindType(string name)
		{
			bool Match(Type t) => (t.FullName == name || t.Name.Equals(name, StringComparison.OrdinalIgnoreCase)) && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract;
			return GameAssembly.GetTypes().FirstOrDefault(Match) ?? typeof(GameObject).Assembly.GetTypes().FirstOrDefault(Match);
		}

		static bool StartsHidden(Type type) => type != null && (type.Name == "AnimationDialog" || StartsHidden(type.BaseType));

		/// <summary>Every null serialized field of a Unity type (not the owner's own kind, not [HideInInspector]) and
		/// every empty list of them gets placeholders; list items are spread one screen apart (left, centre, right).</summary>
		static void Fill(Component component, int depth)
		{
			for (Type type = component.GetType(); depth < 5 && type.Assembly != typeof(GameObject).Assembly; type = type.BaseType)
			{
				foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					Type fieldType = field.FieldType, item = fieldType.IsGenericType ? fieldType.GetGenericArguments()[0] : null;
					object value = field.GetValue(component);
					if (!EngineLoop.IsSerialized(field) || field.IsDefined(typeof(HideInInspector), false) || fieldType.IsInstanceOfType(component))
					{
						continue;
					}
					if (typeof(UnityEngine.Object).IsAssignableFrom(fieldType) && value as UnityEngine.Object == null)
					{
						field.SetValue(component, Make(fieldType, field.Name, component.gameObject, depth));
					}
					else if (item != null && fieldType.GetGenericTypeDefinition() == typeof(List<>) && typeof(UnityEngine.Object).IsAssignableFrom(item) && (value as IList)?.Count is 0 or null)
					{
						var list = (IList)Activator.CreateInstance(fieldType);
						for (int i = 0; i < (ListCounts.TryGetValue(field.Name, out int count) ? count : 3); i++)
						{
							object made = Make(item, field.Name + i, component.gameObject, depth);
							GameObject go = made as GameObject ?? (made as Component)?.gameObject;
							if (go != null)
							{
								go.transform.localPosition = new Vector3((i - 1) * Screen.width, 0f, 0f);
							}
							list.Add(made);
						}
						field.SetValue(component, list);
					}
				}
			}
		}

		/// <summary>A placeholder for a field: a prefab, a child object (holding the component), or a blank asset.</summary>
		static object Make(Type type, string name, GameObject owner, int depth)
		{
			if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				bool prefab = name.EndsWith("Prefab", StringComparison.OrdinalIgnoreCase);
				GameObject made = prefab ? MakePrefab(name, depth) : Child(owner, name);
				made.SetActive(prefab || !(Hidden.Contains(name) || StartsHidden(type)));
				return type == typeof(GameObject) ? made : type.IsAbstract ? null : made.GetComponent(type) ?? Equip(made, type, depth);
			}
			var asset = (UnityEngine.Object)Activator.CreateInstance(type == typeof(Texture) ? typeof(Texture2D) : type, true);
			asset.name = name;
			return asset;
		}

		/// <summary>Adds the component with what a scene's widget of that kind carries (a Button its Image and label
		/// Text), then fills it.</summary>
		static Component Equip(GameObject target, Type type, int depth)
		{
			Component component = target.AddComponent(type);
			if (component is Button)
			{
				target.AddComponent<Image>();
				Child(target, "Text").AddComponent<Text>();
			}
			Fill(component, depth + 1);
			return component;
		}

		static GameObject Child(GameObject owner, string name)
		{
			var child = new GameObject(name);
			child.transform.SetParent(owner.transform, false);
			return child;
		}

		/// <summary>A prefab (kept out of the scene) carrying what the table names, its components filled too.</summary>
		static GameObject MakePrefab(string fieldName, int depth)
		{
			var prefab = new GameObject(fieldName);
			EngineLoop.MakePrefab(prefab);
			string key = Prefabs.Keys.FirstOrDefault(k => k.Equals(fieldName, StringComparison.OrdinalIgnoreCase));
			foreach (string part in key != null ? Prefabs[key] : new[] { fieldName.Substring(0, fieldName.Length - 6) })
			{
				string[] pathAndType = part.Split(':');
				GameObject target = prefab;
				foreach (string step in pathAndType.Length > 1 ? pathAndType[0].Split('/') : new string[0])
				{
					target = target.transform.Find(step)?.gameObject ?? Child(target, step);
				}
				Type type = FindType(pathAndType.Last());
				if (type != null)
				{
					Equip(target, type, depth);
				}
				else if (key != null)
				{
					Log.WriteLine("error: prefab " + fieldName + ": class " + pathAndType.Last() + " is missing");
				}
			}
			return prefab;
		}
	}
}
