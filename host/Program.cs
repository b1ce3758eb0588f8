// README-API: the host's public API for tests (namespace Host).
//   var runner = new Runner(dataPath);   // resets the engine stand-in and the game's static fields, reads PlayerPrefs
//                                        // from dataPath (null: GAME_DATA_PATH, else ~/.zombiegame), loads BootScene
//   string printed = runner.Execute("tap TitleScene.OnClickMenu 3");   // one command of the README's table;
//                                        // returns what it printed
//   runner.Wait(2f);  runner.Step();     // runs 2 s of frames / one frame (1/60 s each)
//   runner.SceneName                     // the active scene's name
//   runner.Find<TitleScene>()            // the active component of that type, or null
//   runner.Show()                        // what `show` prints: "scene: NAME", then "path: text" per active Text
//   runner.Quit                          // true after `quit` or Application.Quit()
//   runner.Output                        // everything printed since the runner started
// Lines starting "error: " report a failed command, a missing class or an exception thrown by the game. The
// delegate parameters that `tap` leaves out get callbacks that print "callback: name(args)" when called.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
	public static class Program
	{
		public static void Main()
		{
			var runner = new Runner();
			Console.Write(runner.Output);
			string line;
			while (!runner.Quit && (line = Console.ReadLine()) != null)
			{
				Console.Write(runner.Execute(line));
			}
		}
	}

	/// <summary>Does Unity's part for one run of the game: frames, scene loads and the typed commands.</summary>
	public class Runner
	{
		/// <summary>The first value of each static field of the game (and of the stand-ins beside it), with the
		/// items when it is a list or dictionary; each later runner sets them back, as a new process would.</summary>
		static Dictionary<FieldInfo, (object value, object[] items)> initialStatics;

		readonly StringBuilder output = new StringBuilder();
		StringWriter current;
		bool quitCommand;

		public Runner(string dataPath = null)
		{
			EngineLoop.Reset(dataPath);
			ResetStatics();
			EngineLoop.sceneBuilder = SceneBuilder.Build;
			EngineLoop.pendingScene = "BootScene";
			Capture(EngineLoop.ApplyPendingScene);
		}

		public string Output => output.ToString();
		public string SceneName => EngineLoop.activeScene;
		public bool Quit => quitCommand || EngineLoop.quitRequested;
		public T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();
		public void Step() => Capture(() => Frames(1));
		public void Wait(float seconds) => Capture(() => Frames((int)Math.Round(seconds * 60f)));

		void Frames(int count)
		{
			for (int i = 0; i < count && !Quit; i++)
			{
				EngineLoop.Step();
			}
		}

		/// <summary>Runs one command line; every command but wait and quit is followed by one frame.</summary>
		public string Execute(string line)
		{
			string[] words = line.Trim().Split(' ', 2);
			string rest = words.Length > 1 ? words[1].Trim() : string.Empty;
			return Capture(() =>
			{
				switch (words[0])
				{
					case "":
						return;
					case "wait":
						Frames((int)Math.Round(float.Parse(rest, CultureInfo.InvariantCulture) * 60f));
						return;
					case "quit":
						quitCommand = true;
						return;
					case "tap":
						Tap(rest);
						break;
					case "click":
						Click(rest);
						break;
					case "type":
						InputField field = ActiveObjects().SelectMany(o => o.GetComponents<InputField>()).OrderBy(f => f.GetInstanceID()).LastOrDefault()
							?? throw new ArgumentException("no input field");
						field.text = rest;
						break;
					case "back":
						Input.PressKey(KeyCode.Escape);
						break;
					case "slide":
						Slide(rest);
						break;
					case "pause":
						EngineLoop.SendToAll("OnApplicationPause", rest == "1");
						break;
					case "add":
						SceneBuilder.Add(SceneBuilder.FindType(rest) ?? throw new ArgumentException("no component type " + rest));
						break;
					case "show":
						current.Write(Show());
						break;
					default:
						throw new ArgumentException("unknown command " + words[0]);
				}
				Frames(1);
			});
		}

		/// <summary>Runs the action with its failures, the builder's log and the game's exceptions (each kind once,
		/// with a count) going to the output; returns what it printed.</summary>
		string Capture(Action action)
		{
			StringWriter outer = current;
			current = new StringWriter();
			SceneBuilder.Log = current;
			int before = EngineLoop.exceptions.Count;
			try
			{
				action();
			}
			catch (Exception e)
			{
				current.WriteLine("error: " + (e is TargetInvocationException ? e.InnerException : e).Message);
			}
			foreach (IGrouping<string, Exception> same in EngineLoop.exceptions.Skip(before).GroupBy(e => e.GetType().Name + ": " + e.Message + " at " + e.TargetSite?.DeclaringType?.Name + "." + e.TargetSite?.Name).ToList())
			{
				current.WriteLine("error: " + same.Key + (same.Count() > 1 ? " (x" + same.Count() + ")" : string.Empty));
			}
			string printed = current.ToString();
			current = outer;
			SceneBuilder.Log = outer ?? TextWriter.Null;
			(outer ?? new StringWriter(output)).Write(printed);
			return printed;
		}

		/// <summary>"scene: NAME", then every active Text as "path: text".</summary>
		public string Show()
		{
			return "scene: " + SceneName + "\n" + string.Concat(ActiveObjects().SelectMany(go => go.GetComponents<Text>()
				.Select(t => EngineLoop.PathOf(go) + ": " + t.text.Replace("\n", "\\n") + "\n")));
		}

		/// <summary>The scene's active objects, depth first from the roots, children in sibling order (drawing order).</summary>
		static List<GameObject> ActiveObjects()
		{
			IEnumerable<GameObject> Walk(GameObject go) => go.activeInHierarchy ? go.transform.Cast<Transform>().SelectMany(c => Walk(c.gameObject)).Prepend(go) : new GameObject[0];
			return EngineLoop.Objects.Where(o => o.transform.parent == null).SelectMany(Walk).ToList();
		}

		/// <summary>The active component of that type (short or full name), else an inactive one of the scene.</summary>
		static Component FindComponent(string typeName)
		{
			return EngineLoop.Objects.Where(o => !EngineLoop.IsPrefab(o)).SelectMany(o => o.GetComponents<Component>())
				.Where(c => c.GetType().Name == typeName || c.GetType().FullName == typeName).OrderBy(c => !c.gameObject.activeInHierarchy).FirstOrDefault();
		}

		/// <summary>`tap Type.Method args`: the public method on FindComponent's component (those its own class declares
		/// first, then fewer parameters first), the words converted to its parameters; prints what it returns.</summary>
		void Tap(string text)
		{
			var words = text.Split('"').SelectMany((part, i) => i % 2 == 1 ? new[] { part } : part.Split(' ', StringSplitOptions.RemoveEmptyEntries)).ToList();
			int dot = words[0].LastIndexOf('.');
			string typeName = words[0].Substring(0, Math.Max(dot, 0)), methodName = words[0].Substring(dot + 1);
			Component component = FindComponent(typeName) ?? throw new ArgumentException("no component " + typeName);
			foreach (MethodInfo method in component.GetType().GetMethods().Where(m => m.Name == methodName).OrderBy(m => m.DeclaringType != component.GetType()).ThenBy(m => m.GetParameters().Length))
			{
				object[] values = Arguments(method.GetParameters(), words.Skip(1).ToArray());
				if (values != null)
				{
					object returned = method.Invoke(component, values);
					if (method.ReturnType != typeof(void))
					{
						current.WriteLine("returned: " + Convert.ToString(returned, CultureInfo.InvariantCulture));
					}
					return;
				}
			}
			throw new ArgumentException("no method " + methodName + " taking " + (words.Count - 1) + " argument(s) on " + component.GetType().Name);
		}

		/// <summary>The words converted to the parameters (int, float, bool as 1/0/true/false, string, enums, a
		/// PointerEventData as its position x,y); a
		/// parameter past them must be optional or a delegate (given a printing callback). Null when they do not fit.</summary>
		object[] Arguments(ParameterInfo[] parameters, string[] args)
		{
			try
			{
				return args.Length > parameters.Length ? null : parameters.Select((p, i) =>
					i >= args.Length ? (typeof(Delegate).IsAssignableFrom(p.ParameterType) ? Callback(p.ParameterType, p.Name) : p.HasDefaultValue ? p.DefaultValue : throw new ArgumentException())
					: p.ParameterType.IsEnum ? Enum.Parse(p.ParameterType, args[i], true)
					: p.ParameterType == typeof(PointerEventData) ? new PointerEventData { position = new Vector2(float.Parse(args[i].Split(',')[0], CultureInfo.InvariantCulture), float.Parse(args[i].Split(',')[1], CultureInfo.InvariantCulture)) }
					: p.ParameterType == typeof(bool) ? args[i] == "1" || args[i].Equals("true", StringComparison.OrdinalIgnoreCase)
					: Convert.ChangeType(args[i], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
			}
			catch (Exception e) when (e is ArgumentException || e is FormatException || e is InvalidCastException || e is OverflowException || e is IndexOutOfRangeException)
			{
				return null;
			}
		}

		/// <summary>A delegate of that type that prints "callback: name(args)".</summary>
		Delegate Callback(Type delegateType, string name)
		{
			MethodInfo invoke = delegateType.GetMethod("Invoke");
			ParameterExpression[] parameters = invoke.GetParameters().Select(p => Expression.Parameter(p.ParameterType, p.Name)).ToArray();
			Expression body = Expression.Call(Expression.Constant(this), typeof(Runner).GetMethod(nameof(Called), BindingFlags.NonPublic | BindingFlags.Instance),
				Expression.Constant(name), Expression.NewArrayInit(typeof(object), parameters.Select(p => Expression.Convert(p, typeof(object)))));
			return Expression.Lambda(delegateType, invoke.ReturnType == typeof(void) ? body : Expression.Block(body, Expression.Default(invoke.ReturnType)), parameters).Compile();
		}

		void Called(string name, object[] args) => (current ?? new StringWriter(output)).WriteLine("callback: " + name + "(" + string.Join(", ", args) + ")");

		/// <summary>The topmost (last in drawing order) active, interactable Button whose child Text reads the label.</summary>
		void Click(string label)
		{
			Button button = ActiveObjects().Select(o => o.GetComponent<Button>()).LastOrDefault(b => b != null && b.interactable && b.GetComponentsInChildren<Text>().Any(t => t.text == label))
				?? throw new ArgumentException("no button " + label);
			button.onClick.Invoke();
		}

		/// <summary>One touch: Began at the screen centre, Moved 200 px that way (up is +y) over two frames, Ended in
		/// the command's own frame.</summary>
		void Slide(string direction)
		{
			int index = Array.IndexOf(new[] { "up", "down", "left", "right" }, direction);
			Vector2 way = new[] { Vector2.up, Vector2.down, Vector2.left, Vector2.right }[index >= 0 ? index : throw new ArgumentException("slide up, down, left or right")];
			var centre = new Vector2(Screen.width / 2f, Screen.height / 2f);
			for (int step = 0; step < 4; step++)
			{
				Input.SetTouches(new Touch { position = centre + way * (100f * Math.Min(step, 2)), phase = new[] { TouchPhase.Began, TouchPhase.Moved, TouchPhase.Moved, TouchPhase.Ended }[step] });
				if (step < 3)
				{
					Frames(1);
				}
			}
		}

		/// <summary>The first runner records the static fields of the game and of the stand-ins it references (not the
		/// engine's), later ones set them back and refill their lists and dictionaries.</summary>
		static void ResetStatics()
		{
			if (initialStatics == null)
			{
				Assembly game = SceneBuilder.GameAssembly;
				var types = new HashSet<Type>();
				foreach (Type type in AppDomain.CurrentDomain.GetAssemblies().Where(a => a == game || game.GetReferencedAssemblies().Any(r => r.Name == a.GetName().Name)
					&& Path.GetDirectoryName(a.Location) == Path.GetDirectoryName(game.Location) && a != typeof(GameObject).Assembly && a.GetName().Name != "LitJson").SelectMany(a => a.GetTypes()))
				{
					for (Type t = type; t != null && t.Assembly != typeof(GameObject).Assembly && !t.ContainsGenericParameters && !t.IsDefined(typeof(CompilerGeneratedAttribute)) && types.Add(t);)
					{
						t = t.BaseType;
					}
				}
				initialStatics = types.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)).Where(f => !f.IsLiteral)
					.Select(f => (field: f, value: f.GetValue(null))).Select(e => (e.field, e.value, items: e.value is IDictionary d ? d.Keys.Cast<object>().Select(k => (object)new DictionaryEntry(k, d[k])).ToArray() : (e.value as IList)?.Cast<object>().ToArray()))
					.Where(e => !e.field.IsInitOnly || e.items != null).ToDictionary(e => e.field, e => (e.value, e.items));
				return;
			}
			foreach (KeyValuePair<FieldInfo, (object value, object[] items)> entry in initialStatics)
			{
				if (!entry.Key.IsInitOnly)
				{
					entry.Key.SetValue(null, entry.Value.value);
				}
				if (entry.Value.value is IDictionary dictionary)
				{
					dictionary.Clear();
					entry.Value.items.Cast<DictionaryEntry>().ToList().ForEach(e => dictionary[e.Key] = e.Value);
				}
				else if (entry.Value.value is IList list)
				{
					for (int i = 0; i < entry.Value.items.Length; i++)
					{
						if (list.IsFixedSize)
						{
							list[i] = entry.Value.items[i];
						}
						else
						{
							list.Insert(i, entry.Value.items[i]);
						}
					}
					while (list.Count > entry.Value.items.Length)
					{
						list.RemoveAt(list.Count - 1);
					}
				}
			}
		}
	}
}
