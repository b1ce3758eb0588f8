// Stand-in for Unity's player loop and its static services: EngineLoop (the stand-in hook the host drives),
// Time, Debug, Application, Screen, PlayerPrefs, Resources, Input, WWW and their enums.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>Stand-in hook (not Unity API) that the host drives: runs frames, keeps the live objects, loads scenes.</summary>
	public static class EngineLoop
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Object> pendingDestroy = new List<Object>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static readonly HashSet<string> reported = new HashSet<string>();
		/// <summary>Builds the named scene's objects (set by the host).</summary>
		public static Action<string> sceneBuilder;
		public static string pendingScene, activeScene, lastOpenedURL;
		internal static string dataPathOverride;
		public static bool quitRequested;
		/// <summary>Exceptions thrown by the game's callbacks (Unity logs them and goes on).</summary>
		public static readonly List<Exception> exceptions = new List<Exception>();
		/// <summary>Every live GameObject (prefabs too), oldest first.</summary>
		public static List<GameObject> Objects => objects.Where(o => !o.destroyed).ToList();

		/// <summary>Destroys everything and clears the engine's state; PlayerPrefs reload from the new data path.</summary>
		public static void Reset(string dataPath)
		{
			PlayerPrefs.Save(false);
			objects.Where(o => o.transform.parent == null).ToList().ForEach(DestroyNow);
			objects.Clear();
			pendingDestroy.Clear();
			coroutines.Clear();
			exceptions.Clear();
			Input.touchList.Clear();
			Input.down.Clear();
			Resources.placeholders.Clear();
			pendingScene = activeScene = lastOpenedURL = null;
			quitRequested = false;
			dataPathOverride = dataPath;
			Time.timeValue = 0;
			Time.timeScale = 1f;
			PlayerPrefs.store = null;
		}

		/// <summary>One frame of 1/60 s: Start, Update, coroutines, LateUpdate, destruction, then a pending scene load.</summary>
		public static void Step()
		{
			Time.timeValue += Time.deltaTime;
			List<MonoBehaviour> behaviours = objects.SelectMany(o => o.components).OfType<MonoBehaviour>().Where(b => b.running).ToList();
			foreach (MonoBehaviour behaviour in behaviours)
			{
				if (behaviour.running && !behaviour.started)
				{
					behaviour.started = true;
					Call(behaviour, "Start", null);
				}
			}
			Send(behaviours, "Update");
			coroutines.ToList().ForEach(Resume);
			coroutines.RemoveAll(c => c.done);
			Send(behaviours, "LateUpdate");
			FlushDestroy();
			Input.touchList.RemoveAll(t => t.phase == TouchPhase.Ended);
			Input.down.Clear();
			PlayerPrefs.Save(false);
			if (pendingScene != null)
			{
				ApplyPendingScene();
			}
		}

		static void Send(List<MonoBehaviour> behaviours, string methodName)
		{
			foreach (MonoBehaviour behaviour in behaviours)
			{
				if (behaviour.running && behaviour.started)
				{
					Call(behaviour, methodName, null);
				}
			}
		}

		/// <summary>Destroys every root that is not kept across loads, then has the host build the scene.</summary>
		public static void ApplyPendingScene()
		{
			activeScene = pendingScene;
			pendingScene = null;
			FlushDestroy();
			objects.Where(o => o.transform.parent == null && !o.keepOnLoad).ToList().ForEach(DestroyNow);
			FlushDestroy();
			sceneBuilder?.Invoke(activeScene);
		}

		/// <summary>Calls the method (private ones too) on every behaviour of the scene's active objects.</summary>
		public static void SendToAll(string methodName, object value)
		{
			objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<MonoBehaviour>().ToList().ForEach(b => Call(b, methodName, value));
		}

		/// <summary>Keeps the object out of the scene, as a prefab: never active, found or updated.</summary>
		public static void MakePrefab(GameObject go) => go.isPrefab = true;
		public static bool IsPrefab(GameObject go) => go.transform.root.gameObject.isPrefab;
		public static string PathOf(GameObject go) => go.transform.parent == null ? go.name : PathOf(go.transform.parent.gameObject) + "/" + go.name;

		/// <summary>What Unity serializes: public or [SerializeField], neither static, readonly nor [NonSerialized].</summary>
		public static bool IsSerialized(FieldInfo field) => !field.IsStatic && !field.IsInitOnly && !field.IsDefined(typeof(NonSerializedAttribute)) && (field.IsPublic || field.IsDefined(typeof(SerializeField)));

		/// <summary>The method of that name taking at most one value (private ones and those of base classes too).</summary>
		internal static MethodInfo FindMethod(Type type, string methodName)
		{
			if (!methods.TryGetValue((type, methodName), out MethodInfo found))
			{
				for (Type t = type; found == null && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where(m => m.Name == methodName && m.GetParameters().Length <= 1).OrderBy(m => m.GetParameters().Length).FirstOrDefault();
				}
				methods[(type, methodName)] = found;
			}
			return found;
		}

		/// <summary>Calls the method if there is one (with the value when it takes one); an IEnumerator it returns runs as a coroutine.</summary>
		internal static void Call(MonoBehaviour target, string methodName, object value)
		{
			MethodInfo method = FindMethod(target.GetType(), methodName);
			try
			{
				if (method != null && !target.destroyed && method.Invoke(target, method.GetParameters().Length == 0 ? null : new[] { value }) is IEnumerator routine)
				{
					StartCoroutine(target, routine);
				}
			}
			catch (TargetInvocationException e)
			{
				Report(e.InnerException);
			}
		}

		/// <summary>Keeps the exception; its trace goes to standard error the first time that place throws.</summary>
		internal static void Report(Exception e)
		{
			exceptions.Add(e);
			if (reported.Add(e.GetType().Name + e.StackTrace))
			{
				Console.Error.WriteLine("Exception: " + e);
			}
		}

		/// <summary>Awake for objects that became active, OnEnable/OnDisable where that changed, coroutines stopped on inactive objects.</summary>
		internal static void Refresh(GameObject go, bool recursive = true)
		{
			foreach (MonoBehaviour behaviour in go.components.OfType<MonoBehaviour>().ToList())
			{
				if (go.activeInHierarchy && !behaviour.awoken)
				{
					behaviour.awoken = true;
					Call(behaviour, "Awake", null);
				}
				bool on = go.activeInHierarchy && !behaviour.destroyed;
				if (on != behaviour.running)
				{
					behaviour.running = on;
					Call(behaviour, on ? "OnEnable" : "OnDisable", null);
				}
				StopCoroutines(c => c.owner == behaviour && !go.activeInHierarchy);
			}
			if (recursive)
			{
				go.transform.children.ToList().ForEach(child => Refresh(child.gameObject));
			}
		}

		static void FlushDestroy()
		{
			while (pendingDestroy.Count > 0)
			{
				List<Object> batch = pendingDestroy.ToList();
				pendingDestroy.Clear();
				batch.ForEach(DestroyNow);
			}
			objects.RemoveAll(o => o.destroyed);
		}

		static void DestroyNow(Object target)
		{
			if (target is GameObject go)
			{
				go.transform.parent?.children.Remove(go.transform);
				DestroyTree(go);
			}
			else if (target is Component component && !(target is Transform))
			{
				Retire(component);
				component.gameObject.components.Remove(component);
			}
			else if (!(target is Component))
			{
				target.destroyed = true;
			}
		}

		static void DestroyTree(GameObject go)
		{
			go.transform.children.ToList().ForEach(child => DestroyTree(child.gameObject));
			go.components.ToList().ForEach(Retire);
			go.destroyed = true;
		}

		static void Retire(Component component)
		{
			if (component is MonoBehaviour behaviour && !behaviour.destroyed)
			{
				if (behaviour.running)
				{
					behaviour.running = false;
					Call(behaviour, "OnDisable", null);
				}
				if (behaviour.awoken)
				{
					Call(behaviour, "OnDestroy", null);
				}
				StopCoroutines(c => c.owner == behaviour);
			}
			component.destroyed = true;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var coroutine = new Coroutine { owner = owner };
			coroutine.stack.Push(routine);
			coroutines.Add(coroutine);
			Advance(coroutine);
			return coroutine;
		}

		internal static void StopCoroutines(Predicate<Coroutine> match) => coroutines.FindAll(match).ForEach(c => c.done = true);

		static void Resume(Coroutine coroutine)
		{
			coroutine.done |= coroutine.owner.destroyed || !coroutine.owner.gameObject.activeInHierarchy;
			if (!coroutine.done && (coroutine.waitFor == null || coroutine.waitFor.done) && Time.timeValue + 1e-6 >= coroutine.waitUntil)
			{
				Advance(coroutine);
			}
		}

		/// <summary>Runs the coroutine to its next yield (null, WaitForSeconds in scaled time, a Coroutine, anything else:
		/// next frame); a nested IEnumerator runs at once, as in Unity.</summary>
		static void Advance(Coroutine coroutine)
		{
			while (coroutine.stack.Count > 0 && !coroutine.done)
			{
				IEnumerator current = coroutine.stack.Peek();
				try
				{
					if (!current.MoveNext())
					{
						coroutine.stack.Pop();
						continue;
					}
				}
				catch (Exception e)
				{
					Report(e);
					break;
				}
				if (current.Current is IEnumerator nested)
				{
					coroutine.stack.Push(nested);
					continue;
				}
				coroutine.waitUntil = current.Current is WaitForSeconds wait ? Time.timeValue + wait.seconds : 0;
				coroutine.waitFor = current.Current as Coroutine;
				return;
			}
			coroutine.done = true;
		}
	}

	public static class Time
	{
		internal static double timeValue;
		public static float timeScale { get; set; } = 1f;
		public static float deltaTime => unscaledDeltaTime * timeScale;
		public static float unscaledDeltaTime => 1f / 60f;
		public static float time => (float)timeValue;
	}

	public static class Debug
	{
		public static bool isDebugBuild => true;

		/// <summary>Quiet unless the environment variable GAME_LOG is 1.</summary>
		public static void Log(object message)
		{
			if (Environment.GetEnvironmentVariable("GAME_LOG") == "1")
			{
				Console.Error.WriteLine(message);
			}
		}
	}

	public static class Application
	{
		public static int targetFrameRate { get; set; } = -1;
		public static string version => "1.0.0";

		/// <summary>EngineLoop's override, else the environment variable GAME_DATA_PATH, else ~/.zombiegame.</summary>
		public static string persistentDataPath
		{
			get
			{
				string path = EngineLoop.dataPathOverride ?? Environment.GetEnvironmentVariable("GAME_DATA_PATH");
				path = string.IsNullOrEmpty(path) ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".zombiegame") : path;
				Directory.CreateDirectory(path);
				return path;
			}
		}

		/// <summary>From GAME_LANG ("ja" or "en"); Japanese by default.</summary>
		public static SystemLanguage systemLanguage => Environment.GetEnvironmentVariable("GAME_LANG") == "en" ? SystemLanguage.English : SystemLanguage.Japanese;

		public static void Quit() => EngineLoop.quitRequested = true;
		public static void OpenURL(string url) => EngineLoop.lastOpenedURL = url;
		public static void LoadLevel(string name) => SceneManagement.SceneManager.LoadScene(name);
	}

	public static class Screen
	{
		public static int width => 640;
		public static int height => 1136;
		public static bool fullScreen { get; set; }
	}

	/// <summary>Kept in PlayerPrefs.json under Application.persistentDataPath (each value tagged with its type),
	/// written at the end of each frame that changed it.</summary>
	public static class PlayerPrefs
	{
		internal static Dictionary<string, string> store;
		static bool dirty;

		static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
		static Dictionary<string, string> Data => store ??= File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
		static string Get(string key, string kind) => Data.TryGetValue(key, out string v) && v.StartsWith(kind) ? v.Substring(2) : null;

		static void Set(string key, string value)
		{
			Data[key] = value;
			dirty = true;
		}

		public static int GetInt(string key, int defaultValue = 0) => Get(key, "i:") is string v ? int.Parse(v) : defaultValue;
		public static string GetString(string key, string defaultValue = "") => Get(key, "s:") ?? defaultValue;
		public static void SetInt(string key, int value) => Set(key, "i:" + value);
		public static void SetString(string key, string value) => Set(key, "s:" + value);

		public static void DeleteAll()
		{
			Data.Clear();
			dirty = true;
		}

		public static void Save() => Save(true);

		internal static void Save(bool always)
		{
			if (store != null && (always || dirty))
			{
				File.WriteAllText(FilePath, JsonSerializer.Serialize(store));
			}
			dirty = false;
		}
	}

	public static class Resources
	{
		internal static readonly Dictionary<(string, Type), Object> placeholders = new Dictionary<(string, Type), Object>();

		static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");
		static TextAsset Read(string file) => new TextAsset(File.ReadAllText(file)) { name = Path.GetFileNameWithoutExtension(file) };

		/// <summary>A file under the output's Resources/ folder (any extension) is a TextAsset; a missing TextAsset is
		/// null; other assets and prefabs without a file come back as blank placeholders named as the file would be.</summary>
		public static T Load<T>(string path) where T : Object
		{
			if (typeof(T) == typeof(TextAsset))
			{
				string folder = Path.GetDirectoryName(Path.Combine(Root, path));
				string file = Directory.Exists(folder) ? Directory.GetFiles(folder, Path.GetFileName(path) + ".*").OrderBy(f => f).FirstOrDefault() : null;
				return file == null ? null : (T)(Object)Read(file);
			}
			if (!placeholders.TryGetValue((path, typeof(T)), out Object asset) || asset == null)
			{
				asset = typeof(T) == typeof(GameObject) ? new GameObject(Path.GetFileName(path)) { isPrefab = true } : (Object)Activator.CreateInstance(typeof(T), true);
				asset.name = Path.GetFileName(path);
				placeholders[(path, typeof(T))] = asset;
			}
			return (T)asset;
		}

		/// <summary>The TextAssets of a folder and its subfolders; nothing for other asset types.</summary>
		public static T[] LoadAll<T>(string path) where T : Object
		{
			string folder = Path.Combine(Root, path);
			return typeof(T) != typeof(TextAsset) || !Directory.Exists(folder) ? new T[0]
				: Directory.GetFiles(folder, "*", SearchOption.AllDirectories).OrderBy(f => f).Select(f => (T)(Object)Read(f)).ToArray();
		}
	}

	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
	}

	public struct Touch
	{
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	/// <summary>Touch and key state that the host sets before a frame (stand-in hooks SetTouches and PressKey).</summary>
	public static class Input
	{
		internal static readonly List<Touch> touchList = new List<Touch>();
		internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();

		public static int touchCount => touchList.Count;
		public static Touch GetTouch(int index) => touchList[index];
		public static bool GetKeyDown(KeyCode key) => down.Contains(key);

		/// <summary>Stand-in hook: the touches of the next frame (an ended touch is gone after it).</summary>
		public static void SetTouches(params Touch[] frameTouches)
		{
			touchList.Clear();
			touchList.AddRange(frameTouches);
		}

		/// <summary>Stand-in hook: the key goes down in the next frame.</summary>
		public static void PressKey(KeyCode key) => down.Add(key);
	}

	/// <summary>No network in the stand-in: the download is a blank texture.</summary>
	public sealed class WWW
	{
		public WWW(string url) { this.url = url; }
		public string url { get; }
		public Texture2D textureNonReadable => new Texture2D();
	}

	public enum KeyCode
	{
		Escape = 27,
	}

	public enum SystemLanguage
	{
		English = 10,
		Japanese = 22,
	}
}
