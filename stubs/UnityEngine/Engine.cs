/*
 * Stand-in for the engine's player loop, and the host's side of it (the one class here that is
 * not engine API): Engine runs frames, scripts' lifecycle, coroutines, Invoke, destruction,
 * Instantiate and scene loading, as the engine documents them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Engine
	{
		// Scene name to the builder that creates its objects, standing for the scene files.
		public static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		// Virtual buttons held, and keys pressed this frame.
		public static HashSet<string> buttons = new HashSet<string>();
		public static HashSet<KeyCode> keys = new HashSet<KeyCode>();
		// What the headset reports.
		public static Quaternion headRotation = Quaternion.identity;

		internal static int frameCount;
		internal static event Action cleared;
		internal static event Action<string> sceneLoaded;

		private const BindingFlags Members = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		private static readonly List<GameObject> objects = new List<GameObject>();
		private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		private static readonly List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
		private static readonly List<MonoBehaviour> wakeQueue = new List<MonoBehaviour>();
		private static readonly List<Coroutine> coroutines = new List<Coroutine>();
		private static readonly List<Invocation> invocations = new List<Invocation>();
		private static readonly List<Object> destroyQueue = new List<Object>();
		private static readonly List<AsyncOperation> asyncOperations = new List<AsyncOperation>();
		private static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		private static List<Action> later = new List<Action>();
		private static int deferring;
		private static string pendingScene;
		private static int sceneHandles;
		internal static Scene activeScene;

		private sealed class Invocation
		{
			internal MonoBehaviour owner;
			internal string method;
			internal double due;
			internal int frame;
		}

		#region Host

		// Runs one frame: Start, replies due, physics, Update, Invoke, coroutines, LateUpdate,
		// destruction and scene changes.
		public static void Frame(float deltaTime = 1f / 60)
		{
			frameCount++;
			Time.unscaledNow += deltaTime;
			Time.unscaledDeltaTime = deltaTime;
			// No cap applies here: Unity clamps deltaTime to Time.maximumDeltaTime, a third of a
			// second by default, while a long frame here counts in full, so Frame(2f) at timeScale
			// 1 advances scaled time by 2 seconds.
			Time.deltaTime = deltaTime * Time.timeScale;
			Time.now += Time.deltaTime;
			Time.sinceLoad += Time.deltaTime;

			List<Action> due = later;
			later = new List<Action>();
			RunStarts();
			foreach (Action action in due)
				Guard(action);
			// Physics.Step is called exactly once per frame, whatever the frame's length, where
			// Unity runs its fixed-timestep step zero or more times per frame to keep up with
			// elapsed time.
			Physics.Step();
			foreach (MonoBehaviour behaviour in behaviours.ToArray())
				if (Ticking(behaviour))
					Call(behaviour, "Update");
			RunInvokes();
			RunCoroutines();
			foreach (MonoBehaviour behaviour in behaviours.ToArray())
				if (Ticking(behaviour))
					Call(behaviour, "LateUpdate");
			ProcessDestroys();
			if (pendingScene != null)
			{
				string name = pendingScene;
				pendingScene = null;
				SwitchScene(name);
			}
			// An async load that may activate switches scenes at the end of the same frame it was
			// requested in, before the caller's next Update, and isDone turns true at once; Unity
			// loads the scene in the background over later frames.
			foreach (AsyncOperation operation in asyncOperations.ToArray())
			{
				if (operation.allowSceneActivation)
				{
					asyncOperations.Remove(operation);
					SwitchScene(operation.sceneName);
					operation.isDone = true;
				}
			}
			objects.RemoveAll(go => go.destroyed);
			behaviours.RemoveAll(behaviour => behaviour.destroyed);
			keys.Clear();
		}

		// Runs frames for that much unscaled time.
		public static void Run(float seconds)
		{
			double end = Time.unscaledNow + seconds - 1e-6;
			while (Time.unscaledNow < end)
				Frame();
		}

		// Destroys every object and restarts time.
		public static void Clear()
		{
			foreach (GameObject go in objects)
			{
				go.destroyed = true;
				foreach (Component component in go.components)
					component.destroyed = true;
			}
			objects.Clear();
			behaviours.Clear();
			startQueue.Clear();
			wakeQueue.Clear();
			coroutines.Clear();
			invocations.Clear();
			destroyQueue.Clear();
			asyncOperations.Clear();
			later.Clear();
			scenes.Clear();
			buttons.Clear();
			keys.Clear();
			deferring = 0;
			pendingScene = null;
			activeScene = default(Scene);
			headRotation = Quaternion.identity;
			frameCount = 0;
			Time.now = Time.unscaledNow = Time.sinceLoad = 0;
			Time.deltaTime = Time.unscaledDeltaTime = 0f;
			Time.timeScale = 1f;
			UnityEngine.VR.VRSettings.loadedDeviceName = string.Empty;
			Physics.Reset();
			cleared?.Invoke();
		}

		// Writes a field, public or private, as loading a scene does.
		public static void Set(object target, string field, object value)
		{
			FieldInfo info = null;
			for (Type type = target.GetType(); type != null && info == null; type = type.BaseType)
				info = type.GetField(field, Members);
			if (info == null)
				throw new MissingFieldException(target.GetType().Name, field);
			info.SetValue(target, Convert(value, info.FieldType));
		}

		// Sends OnApplicationPause to every script.
		public static void Pause(bool paused)
		{
			foreach (MonoBehaviour behaviour in behaviours.ToArray())
				if (behaviour.live)
					Call(behaviour, "OnApplicationPause", paused);
		}

		private static object Convert(object value, Type type)
		{
			if (value == null || type.IsInstanceOfType(value))
				return value;
			if (type.IsEnum)
				return Enum.ToObject(type, value);
			if (type.IsArray && value is Array array)
			{
				Array converted = Array.CreateInstance(type.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
					converted.SetValue(Convert(array.GetValue(i), type.GetElementType()), i);
				return converted;
			}
			return System.Convert.ChangeType(value, type);
		}

		#endregion

		#region Objects and lifecycle

		internal static void Register(GameObject go)
		{
			objects.Add(go);
		}

		internal static List<GameObject> Objects()
		{
			return objects.FindAll(go => !go.destroyed);
		}

		internal static Component Attach(GameObject go, Type type)
		{
			Component component = (Component)Activator.CreateInstance(type, true);
			component.gameObject = go;
			go.components.Add(component);
			if (component is MonoBehaviour behaviour)
				behaviours.Add(behaviour);
			return component;
		}

		// Awake, then OnEnable; waits while a scene or a copy is being built.
		internal static void Wake(MonoBehaviour behaviour)
		{
			if (deferring > 0 && !behaviour.awake)
			{
				if (!wakeQueue.Contains(behaviour))
					wakeQueue.Add(behaviour);
				return;
			}
			if (behaviour.destroyed || !behaviour.gameObject.activeInHierarchy)
				return;
			if (!behaviour.awake)
			{
				behaviour.awake = true;
				Call(behaviour, "Awake");
			}
			if (behaviour.enabledFlag && !behaviour.live && !behaviour.destroyed && behaviour.gameObject.activeInHierarchy)
			{
				behaviour.live = true;
				Call(behaviour, "OnEnable");
				if (!behaviour.started && !startQueue.Contains(behaviour))
					startQueue.Add(behaviour);
			}
		}

		internal static void Sleep(MonoBehaviour behaviour)
		{
			if (behaviour.live)
			{
				behaviour.live = false;
				Call(behaviour, "OnDisable");
			}
		}

		internal static void ActiveChanged(GameObject go, bool active)
		{
			foreach (Component component in go.components.ToArray())
			{
				if (component is MonoBehaviour behaviour)
				{
					if (active)
						Wake(behaviour);
					else
					{
						Sleep(behaviour);
						StopCoroutines(behaviour);
					}
				}
			}
			foreach (Transform child in go.transform.children.ToArray())
				if (child.gameObject.activeFlag)
					ActiveChanged(child.gameObject, active);
		}

		private static void Flush()
		{
			while (wakeQueue.Count > 0)
			{
				MonoBehaviour[] queued = wakeQueue.ToArray();
				wakeQueue.Clear();
				foreach (MonoBehaviour behaviour in queued)
					Wake(behaviour);
			}
		}

		private static bool Ticking(MonoBehaviour behaviour)
		{
			return behaviour.live && behaviour.started && !behaviour.destroyed;
		}

		private static void RunStarts()
		{
			while (startQueue.Count > 0)
			{
				MonoBehaviour[] queued = startQueue.ToArray();
				startQueue.Clear();
				foreach (MonoBehaviour behaviour in queued)
				{
					if (behaviour.started || !behaviour.live || behaviour.destroyed)
						continue;
					behaviour.started = true;
					// Only the method is invoked and its result is dropped, so a Start declared as
					// IEnumerator just builds an enumerator that is thrown away and none of its
					// body runs; Unity runs such a Start as a coroutine.
					Call(behaviour, "Start");
				}
			}
		}

		// Finds a method by name on the class or its nearest base class that declares one.
		private static MethodInfo Find(Type type, string name, int parameters)
		{
			if (!methods.TryGetValue((type, name, parameters), out MethodInfo method))
			{
				for (Type t = type; t != null && method == null && t != typeof(MonoBehaviour); t = t.BaseType)
					foreach (MethodInfo candidate in t.GetMethods(Members))
						if (candidate.Name == name && candidate.GetParameters().Length == parameters)
						{
							method = candidate;
							break;
						}
				methods[(type, name, parameters)] = method;
			}
			return method;
		}

		internal static object Call(MonoBehaviour behaviour, string name, params object[] args)
		{
			MethodInfo method = Find(behaviour.GetType(), name, args.Length);
			if (method == null)
				return null;
			try
			{
				return method.Invoke(behaviour, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return null;
			}
		}

		internal static bool Has(MonoBehaviour behaviour, string name, int parameters)
		{
			return Find(behaviour.GetType(), name, parameters) != null;
		}

		private static void Guard(Action action)
		{
			try
			{
				action();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}

		#endregion

		#region Destroy

		internal static void Destroy(Object obj)
		{
			if (obj && !destroyQueue.Contains(obj))
				destroyQueue.Add(obj);
		}

		private static void ProcessDestroys()
		{
			while (destroyQueue.Count > 0)
			{
				Object[] queued = destroyQueue.ToArray();
				destroyQueue.Clear();
				foreach (Object obj in queued)
					DestroyNow(obj);
			}
		}

		private static void DestroyNow(Object obj)
		{
			if (!obj)
				return;
			// A Transform passed here matches none of the branches below and is left alone with no
			// message; Unity refuses to destroy a Transform and logs an error telling the caller
			// to destroy its GameObject instead.
			if (obj is GameObject go)
			{
				Transform parent = go.transform.parent;
				if (parent != null)
					parent.children.Remove(go.transform);
				DestroyTree(go);
			}
			else if (obj is Component component && !(component is Transform))
			{
				DestroyComponent(component);
				component.gameObject.components.Remove(component);
			}
			else if (!(obj is Component))
				obj.destroyed = true;
		}

		private static void DestroyTree(GameObject go)
		{
			foreach (Transform child in go.transform.children.ToArray())
				DestroyTree(child.gameObject);
			foreach (Component component in go.components.ToArray())
				DestroyComponent(component);
			go.destroyed = true;
		}

		private static void DestroyComponent(Component component)
		{
			if (component is MonoBehaviour behaviour)
			{
				Sleep(behaviour);
				StopCoroutines(behaviour);
				if (behaviour.awake)
					Call(behaviour, "OnDestroy");
			}
			component.destroyed = true;
		}

		#endregion

		#region Coroutines and Invoke

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null)
				return null;
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine coroutine = new Coroutine { owner = owner, routine = routine };
			coroutines.Add(coroutine);
			Step(coroutine);
			return coroutine;
		}

		private static void Step(Coroutine coroutine)
		{
			while (!coroutine.done)
			{
				object current;
				try
				{
					if (!coroutine.routine.MoveNext())
					{
						Finish(coroutine);
						return;
					}
					current = coroutine.routine.Current;
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					coroutine.done = true;
					return;
				}
				if (coroutine.done)
					return;
				coroutine.resumeFrame = frameCount + 1;
				coroutine.resumeTime = 0;
				if (current is WaitForSeconds wait)
				{
					coroutine.resumeTime = Time.now + wait.seconds;
					return;
				}
				if (current is Coroutine started)
				{
					if (started.done)
						continue;
					coroutine.waitingOn = started;
					started.waiters.Add(coroutine);
					return;
				}
				if (current is IEnumerator nested)
				{
					Coroutine child = new Coroutine { owner = coroutine.owner, routine = nested };
					coroutines.Add(child);
					coroutine.waitingOn = child;
					child.waiters.Add(coroutine);
					Step(child);
					return;
				}
				// Every other yielded value, null included, resumes at the next frame's coroutine
				// pass after Update; WaitForEndOfFrame and WaitForFixedUpdate get no timing of
				// their own here, unlike Unity, which resumes them after rendering and after
				// physics.
				return;
			}
		}

		// A finished coroutine resumes those waiting on it at once.
		private static void Finish(Coroutine coroutine)
		{
			coroutine.done = true;
			foreach (Coroutine waiter in coroutine.waiters)
			{
				if (!waiter.done && waiter.waitingOn == coroutine)
				{
					waiter.waitingOn = null;
					Step(waiter);
				}
			}
		}

		private static void RunCoroutines()
		{
			foreach (Coroutine coroutine in coroutines.ToArray())
				if (!coroutine.done && coroutine.waitingOn == null && frameCount >= coroutine.resumeFrame && Time.now >= coroutine.resumeTime)
					Step(coroutine);
			coroutines.RemoveAll(coroutine => coroutine.done);
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine coroutine in coroutines)
				if (coroutine.owner == (object)owner)
					coroutine.done = true;
		}

		internal static void Invoke(MonoBehaviour owner, string method, float time)
		{
			invocations.Add(new Invocation { owner = owner, method = method, due = Time.now + time, frame = frameCount });
		}

		internal static void CancelInvoke(MonoBehaviour owner, string method)
		{
			invocations.RemoveAll(invocation => invocation.owner == (object)owner && invocation.method == method);
		}

		private static void RunInvokes()
		{
			foreach (Invocation invocation in invocations.ToArray())
			{
				if (Time.now >= invocation.due && frameCount > invocation.frame)
				{
					invocations.Remove(invocation);
					if (invocation.owner)
						Call(invocation.owner, invocation.method);
				}
			}
		}

		// Runs an action on the next frame, as replies from a platform or a network arrive.
		internal static void Later(Action action)
		{
			later.Add(action);
		}

		#endregion

		#region Instantiate

		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null)
				throw new ArgumentException("Instantiate needs a GameObject or a Component", nameof(original));
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<MonoBehaviour> created = new List<MonoBehaviour>();
			GameObject copy;
			deferring++;
			try
			{
				copy = CopyTree(source, map, null, created);
				copy.name = source.name + "(Clone)";
				foreach (KeyValuePair<Object, Object> pair in map)
					if (pair.Key is Component && !(pair.Key is Transform))
						CopyFields(pair.Key, pair.Value, map);
				if (position.HasValue)
					copy.transform.position = position.Value;
				if (rotation.HasValue)
					copy.transform.rotation = rotation.Value;
				foreach (MonoBehaviour behaviour in created)
					Wake(behaviour);
			}
			finally
			{
				deferring--;
			}
			if (deferring == 0)
				Flush();
			return map[original];
		}

		private static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map, Transform parent, List<MonoBehaviour> created)
		{
			GameObject copy = new GameObject(source.name);
			copy.tag = source.tag;
			copy.layer = source.layer;
			copy.activeFlag = source.activeFlag;
			map[source] = copy;
			map[source.transform] = copy.transform;
			if (parent != null)
			{
				copy.transform.parent = parent;
			}
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			copy.transform.localScale = source.transform.localScale;
			foreach (Component component in source.components)
			{
				if (component is Transform || component.destroyed)
					continue;
				Component added = Attach(copy, component.GetType());
				map[component] = added;
				if (added is MonoBehaviour behaviour)
				{
					// A script keeps its enabled state, as the engine serializes it.
					behaviour.enabledFlag = ((MonoBehaviour)component).enabledFlag;
					created.Add(behaviour);
				}
			}
			foreach (Transform child in source.transform.children)
				CopyTree(child.gameObject, map, copy.transform, created);
			return copy;
		}

		// Copies what the engine serializes: public and [SerializeField] fields of scripts, and the
		// state of the engine's own components; references inside the copy point at the copy.
		private static void CopyFields(object source, object target, Dictionary<Object, Object> map)
		{
			for (Type type = source.GetType(); type != null && type != typeof(Component) && type != typeof(MonoBehaviour); type = type.BaseType)
				foreach (FieldInfo field in type.GetFields(Members))
					if (Serialized(field))
						field.SetValue(target, CopyValue(field.GetValue(source), map));
		}

		private static bool Serialized(FieldInfo field)
		{
			if (field.IsNotSerialized || field.IsInitOnly || field.IsLiteral)
				return false;
			if (field.DeclaringType.Assembly == typeof(Engine).Assembly)
				return true;
			return field.IsPublic || field.IsDefined(typeof(SerializeField), false);
		}

		private static object CopyValue(object value, Dictionary<Object, Object> map)
		{
			if (value == null)
				return null;
			if (value is Object obj)
				return map.TryGetValue(obj, out Object mapped) ? mapped : obj;
			if (value is Array array)
			{
				Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
					copy.SetValue(CopyValue(array.GetValue(i), map), i);
				return copy;
			}
			Type type = value.GetType();
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value)
					copy.Add(CopyValue(item, map));
				return copy;
			}
			if (type.IsClass && type.IsSerializable && type != typeof(string) && !(value is Delegate))
			{
				object copy = Activator.CreateInstance(type, true);
				CopyFields(value, copy, map);
				return copy;
			}
			// Any other value, delegates included, goes into the copy as it is, so the copy shares
			// it with the original; Unity does not serialize delegate fields, so its copy keeps
			// whatever the script's own field initializers give.
			return value;
		}

		#endregion

		#region Scenes

		internal static void LoadScene(string name)
		{
			pendingScene = name;
		}

		internal static AsyncOperation LoadSceneAsync(string name)
		{
			AsyncOperation operation = new AsyncOperation { sceneName = name };
			asyncOperations.Add(operation);
			return operation;
		}

		// Destroys every root object not kept across scenes, then builds the scene.
		private static void SwitchScene(string name)
		{
			if (!scenes.TryGetValue(name, out Action builder))
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
				return;
			}
			foreach (GameObject go in Objects())
				if (go.transform.parent == null && !go.keep)
					DestroyNow(go);
			ProcessDestroys();
			activeScene = new Scene(name, ++sceneHandles);
			Time.sinceLoad = 0;
			deferring++;
			try
			{
				builder();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
			finally
			{
				deferring--;
			}
			if (deferring == 0)
				Flush();
			sceneLoaded?.Invoke(name);
		}

		#endregion
	}
}
