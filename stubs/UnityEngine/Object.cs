// Stand-in for UnityEngine's object model: Object, GameObject, Component, MonoBehaviour, coroutines, attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int lastId;
		readonly int id = ++lastId;
		internal bool destroyed;

		public virtual string name { get; set; }
		public int GetInstanceID() => id;

		/// <summary>A destroyed object equals null, as in Unity.</summary>
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = ReferenceEquals(a, null) || a.destroyed, bNull = ReferenceEquals(b, null) || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
		public override int GetHashCode() => id;

		/// <summary>Copies a GameObject's whole hierarchy with its components (serialized fields copied, references
		/// into the copied hierarchy remapped to the copies), then wakes the copy.</summary>
		public static Object Instantiate(Object original)
		{
			// Only a GameObject can be copied here, and a Component argument fails this cast with
			// InvalidCastException. Unity's Instantiate also takes a component and returns the
			// matching component of the copied object.
			var source = (GameObject)original;
			var map = new Dictionary<Object, Object>();
			GameObject copy = CopyTree(source, map);
			foreach (KeyValuePair<Object, Object> pair in map)
			{
				if (pair.Value is GameObject made)
				{
					made.isPrefab = false;
				}
				else if (!(pair.Key is Transform))
				{
					CopyFields((Component)pair.Key, (Component)pair.Value, map);
				}
			}
			copy.name = source.name + "(Clone)";
			EngineLoop.Refresh(copy);
			return copy;
		}

		/// <summary>Destroyed at the end of the frame, as in Unity.</summary>
		public static void Destroy(Object obj)
		{
			if (obj != null)
			{
				EngineLoop.pendingDestroy.Add(obj);
			}
		}

		/// <summary>
		/// Unity takes a GameObject or a component, and marks only root objects, warning on others.
		/// Here a component argument fails the cast, and a child object marks the root of its tree
		/// instead.
		/// </summary>
		public static void DontDestroyOnLoad(Object target) => ((GameObject)target).transform.root.gameObject.keepOnLoad = true;

		public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return EngineLoop.objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components).OfType<T>().ToArray();
		}

		static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
		{
			// Kept out of the scene (as a prefab) until the copy is whole, so nothing wakes early.
			var copy = new GameObject(source.name) { activeSelfValue = source.activeSelf, isPrefab = true };
			map[source] = copy;
			map[source.transform] = copy.transform;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			copy.transform.localScale = source.transform.localScale;
			copy.transform.sizeDeltaValue = source.transform.sizeDeltaValue;
			foreach (Component component in source.components.Where(c => !(c is Transform)))
			{
				map[component] = copy.AttachComponent(component.GetType(), false);
			}
			foreach (Transform child in source.transform.children)
			{
				CopyTree(child.gameObject, map).transform.SetParent(copy.transform, false);
			}
			return copy;
		}

		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			for (Type type = from.GetType(); type != typeof(MonoBehaviour) && type != typeof(Component); type = type.BaseType)
			{
				foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(EngineLoop.IsSerialized))
				{
					field.SetValue(to, Remap(field.GetValue(from), map));
				}
			}
		}

		/// <summary>A reference into the copied hierarchy becomes its copy; lists and arrays are copied, events start empty.</summary>
		static object Remap(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o)
			{
				return map.TryGetValue(o, out Object copy) ? copy : value;
			}
			if (value is Array array)
			{
				var copyArray = (Array)array.Clone();
				for (int i = 0; i < copyArray.Length; i++)
				{
					copyArray.SetValue(Remap(array.GetValue(i), map), i);
				}
				return copyArray;
			}
			if (value is IList list && value.GetType().IsGenericType)
			{
				var copyList = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list)
				{
					copyList.Add(Remap(item, map));
				}
				return copyList;
			}
			return value is Events.UnityEvent ? Activator.CreateInstance(value.GetType()) : value;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfValue = true, keepOnLoad, isPrefab;

		public GameObject(string name)
		{
			this.name = name;
			// Every object gets a RectTransform here. In Unity, new GameObject(name) starts with a
			// plain Transform, and only UI objects carry a RectTransform.
			transform = new RectTransform { gameObject = this };
			components.Add(transform);
			EngineLoop.objects.Add(this);
		}

		public Transform transform { get; }
		public GameObject gameObject => this;
		public bool activeSelf => activeSelfValue;

		/// <summary>Active itself and through every parent; a prefab (not in the scene) never is.</summary>
		public bool activeInHierarchy => !destroyed && activeSelfValue && (transform.parent == null ? !isPrefab : transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			if (activeSelfValue != value)
			{
				activeSelfValue = value;
				EngineLoop.Refresh(this);
			}
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type componentType) => AttachComponent(componentType, true);

		internal Component AttachComponent(Type componentType, bool wake)
		{
			var component = (Component)Activator.CreateInstance(componentType, true);
			component.gameObject = this;
			components.Add(component);
			if (wake)
			{
				EngineLoop.Refresh(this, false);
			}
			return component;
		}

		public T GetComponent<T>() => GetComponents<T>().FirstOrDefault();
		public Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
		public T[] GetComponents<T>() => components.Where(c => !c.destroyed).OfType<T>().ToArray();
		public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

		/// <summary>Depth first from this object; inactive children are skipped.</summary>
		public T[] GetComponentsInChildren<T>()
		{
			return GetComponents<T>().Concat(transform.children.Where(c => c.gameObject.activeSelf).SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray();
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
		public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();

		/// <summary>Calls the method of that name (private too) on every MonoBehaviour of the object.</summary>
		public void SendMessage(string methodName) => gameObject.components.OfType<MonoBehaviour>().ToList().ForEach(behaviour => EngineLoop.Call(behaviour, methodName, null));
	}

	public class MonoBehaviour : Component
	{
		internal bool awoken, running, started;

		public Coroutine StartCoroutine(IEnumerator routine) => EngineLoop.StartCoroutine(this, routine);
		public Coroutine StartCoroutine(string methodName) => StartCoroutine((IEnumerator)EngineLoop.FindMethod(GetType(), methodName).Invoke(this, null));
		public static void print(object message) => Debug.Log(message);
	}

	/// <summary>A running coroutine: its stack of nested enumerators and what it waits for.</summary>
	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal double waitUntil;
		internal Coroutine waitFor;
		internal bool done;
	}

	public sealed class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public sealed class HideInInspector : Attribute
	{
	}
}
