/*
 * Stand-in for the engine's object model: Object, GameObject, Component, Behaviour and
 * MonoBehaviour. The lifecycle, coroutines, scenes and frames they rely on run in Engine.cs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		private string objectName = "";

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value; }
		}

		public static implicit operator bool(Object obj)
		{
			return !ReferenceEquals(obj, null) && !obj.destroyed;
		}

		// A destroyed object compares equal to null, as in the engine.
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = !a;
			bool bNull = !b;
			if (aNull || bNull)
				return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals(object other)
		{
			if (other == null)
				return !this;
			return other is Object obj && this == obj;
		}

		public override int GetHashCode()
		{
			return RuntimeHelpers.GetHashCode(this);
		}

		public override string ToString()
		{
			// Uses the short type name, for example "Player (GameObject)", where Unity prints the
			// full name with its namespace.
			return name + " (" + GetType().Name + ")";
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Engine.Clone(original, null, null);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)Engine.Clone(original, position, rotation);
		}

		public static void Destroy(Object obj)
		{
			Engine.Destroy(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go)
				go.transform.root.gameObject.keep = true;
		}

		public static Object FindObjectOfType(Type type)
		{
			Object[] found = FindObjectsOfType(type);
			return found.Length > 0 ? found[0] : null;
		}

		/// <summary>
		/// Only components are searched, so asking for typeof(GameObject) yields an empty array
		/// here, while Unity returns the active game objects.
		/// </summary>
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Component> found = new List<Component>();
			foreach (GameObject go in Engine.Objects())
			{
				if (!go.activeInHierarchy)
					continue;
				foreach (Component component in go.components)
					if (type.IsInstanceOfType(component) && !component.destroyed)
						found.Add(component);
			}
			Array array = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++)
				array.SetValue(found[i], i);
			return (Object[])array;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeFlag = true;
		internal bool keep;

		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			Transform t = new Transform();
			t.gameObject = this;
			components.Add(t);
			Engine.Register(this);
		}

		public Transform transform
		{
			get { return (Transform)components[0]; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public bool activeSelf
		{
			get { return activeFlag; }
		}

		public bool activeInHierarchy
		{
			get
			{
				if (!activeFlag || destroyed)
					return false;
				Transform parent = transform.parent;
				return parent == null || parent.gameObject.activeInHierarchy;
			}
		}

		public void SetActive(bool value)
		{
			if (value == activeFlag)
				return;
			bool was = activeInHierarchy;
			activeFlag = value;
			bool now = activeInHierarchy;
			if (was != now)
				Engine.ActiveChanged(this, now);
		}

		public bool CompareTag(string other)
		{
			return tag == other;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type required in new[] { require.m_Type0, require.m_Type1 })
					if (required != null && GetComponent(required) == null)
						AddComponent(required);
			Component component = Engine.Attach(this, type);
			if (component is MonoBehaviour behaviour && activeInHierarchy)
				Engine.Wake(behaviour);
			return component;
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (Component component in components)
				if (type.IsInstanceOfType(component) && !component.destroyed)
					return component;
			return null;
		}

		public T[] GetComponentsInChildren<T>()
		{
			List<T> found = new List<T>();
			Collect(transform, found);
			return found.ToArray();
		}

		private static void Collect<T>(Transform node, List<T> found)
		{
			if (!node.gameObject.activeInHierarchy)
				return;
			foreach (Component component in node.gameObject.components)
				if (component is T match && !component.destroyed)
					found.Add(match);
			for (int i = 0; i < node.childCount; i++)
				Collect(node.GetChild(i), found);
		}

		/// <summary>
		/// Matches the whole name exactly; Unity's Find also accepts a path with '/' separators,
		/// which here only matches an object whose name contains that slash.
		/// </summary>
		public static GameObject Find(string name)
		{
			foreach (GameObject go in Engine.Objects())
				if (go.name == name && go.activeInHierarchy)
					return go;
			return null;
		}
	}

	public class Component : Object
	{
		internal GameObject owner;

		public GameObject gameObject
		{
			get { return owner; }
			internal set { owner = value; }
		}

		public Transform transform
		{
			get { return owner.transform; }
		}

		public override string name
		{
			get { return owner.name; }
			set { owner.name = value; }
		}

		public string tag
		{
			get { return owner.tag; }
			set { owner.tag = value; }
		}

		public bool CompareTag(string other)
		{
			return owner.tag == other;
		}

		public T GetComponent<T>()
		{
			return owner.GetComponent<T>();
		}

		public Component GetComponent(Type type)
		{
			return owner.GetComponent(type);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return owner.GetComponentsInChildren<T>();
		}
	}

	public class Behaviour : Component
	{
		internal bool enabledFlag = true;

		public bool enabled
		{
			get { return enabledFlag; }
			set
			{
				if (value == enabledFlag)
					return;
				enabledFlag = value;
				if (this is MonoBehaviour behaviour)
				{
					if (value && owner.activeInHierarchy && behaviour.awake)
						Engine.Wake(behaviour);
					else if (!value)
						Engine.Sleep(behaviour);
				}
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awake;
		internal bool live;
		internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Engine.StartCoroutine(this, routine);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return Engine.StartCoroutine(this, (IEnumerator)Engine.Call(this, methodName));
		}

		public void StopAllCoroutines()
		{
			Engine.StopCoroutines(this);
		}

		public void Invoke(string methodName, float time)
		{
			Engine.Invoke(this, methodName, time);
		}

		public void CancelInvoke(string methodName)
		{
			Engine.CancelInvoke(this, methodName);
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal Coroutine waitingOn;
		internal List<Coroutine> waiters = new List<Coroutine>();
		internal int resumeFrame;
		internal double resumeTime;
		internal bool done;
	}

	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		public Type m_Type1;

		public RequireComponent(Type requiredComponent)
		{
			m_Type0 = requiredComponent;
		}

		public RequireComponent(Type requiredComponent, Type requiredComponent2)
		{
			m_Type0 = requiredComponent;
			m_Type1 = requiredComponent2;
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public sealed class HeaderAttribute : Attribute
	{
		public readonly string header;

		public HeaderAttribute(string header)
		{
			this.header = header;
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class RangeAttribute : Attribute
	{
		public readonly float min;
		public readonly float max;

		public RangeAttribute(float min, float max)
		{
			this.min = min;
			this.max = max;
		}
	}
}
