/*
 * Stand-in for the engine's small services: Time, Debug, Application, Input and KeyCode, scene
 * management, and the headset's VR settings and tracking (UnityEngine.VR).
 */
using System;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		internal static double now;
		internal static double unscaledNow;
		internal static double sinceLoad;
		private static float scale = 1f;

		// Scaled time since the start.
		public static float time
		{
			get { return (float)now; }
		}

		public static float deltaTime { get; internal set; }

		public static float unscaledDeltaTime { get; internal set; }

		public static float unscaledTime
		{
			get { return (float)unscaledNow; }
		}

		public static float timeSinceLevelLoad
		{
			get { return (float)sinceLoad; }
		}

		public static float timeScale
		{
			get { return scale; }
			set { scale = value; }
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.Out.WriteLine(message);
		}

		public static void LogError(object message)
		{
			Console.Error.WriteLine(message);
		}

		public static void LogException(Exception exception)
		{
			Console.Error.WriteLine(exception);
		}

		/// <summary>
		/// This stub draws nothing, whereas Unity draws the ray as a line in the Scene view.
		/// </summary>
		public static void DrawRay(Vector3 start, Vector3 dir)
		{
		}
	}

	public static class Application
	{
		// The folder in PERSISTENT_DATA_PATH, else one under the user's home.
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(path))
					path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".lightcycle");
				Directory.CreateDirectory(path);
				return path;
			}
		}
	}

	public enum KeyCode
	{
		None,
		Escape,
		F,
	}

	public static class Input
	{
		/// <summary>
		/// A button name that was never pressed just gives false here, since there is no list of
		/// defined buttons; Unity throws an ArgumentException for a name not set up in its Input
		/// Manager.
		/// </summary>
		public static bool GetButton(string buttonName)
		{
			return Engine.buttons.Contains(buttonName);
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return Engine.keys.Contains(key);
		}
	}

	public sealed class AsyncOperation : YieldInstruction
	{
		internal string sceneName;
		public bool allowSceneActivation = true;
		public bool isDone { get; internal set; }

		// Held at 0.9 until the scene may activate.
		public float progress
		{
			// Unity's progress climbs from 0 while the scene loads; here it starts at 0.9, as if
			// loading took no time.
			get { return isDone ? 1f : 0.9f; }
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		private readonly string sceneName;
		private readonly int handle;

		internal Scene(string name, int handle)
		{
			sceneName = name;
			this.handle = handle;
		}

		public string name
		{
			get { return sceneName; }
		}

		public bool IsValid()
		{
			return handle != 0;
		}

		public static bool operator ==(Scene a, Scene b) { return a.handle == b.handle; }
		public static bool operator !=(Scene a, Scene b) { return a.handle != b.handle; }
		public override bool Equals(object other) { return other is Scene scene && scene == this; }
		public override int GetHashCode() { return handle; }
	}

	public static class SceneManager
	{
		// Takes effect at the end of the frame.
		public static void LoadScene(string sceneName)
		{
			Engine.LoadScene(sceneName);
		}

		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			return Engine.LoadSceneAsync(sceneName);
		}

		public static Scene GetActiveScene()
		{
			return Engine.activeScene;
		}

		// A loaded scene of that name, else an invalid one.
		public static Scene GetSceneByName(string name)
		{
			return Engine.activeScene.IsValid() && Engine.activeScene.name == name ? Engine.activeScene : default(Scene);
		}
	}
}

namespace UnityEngine.VR
{
	public enum VRNode
	{
		LeftEye,
		RightEye,
		CenterEye,
		Head,
	}

	public static class VRSettings
	{
		// Empty when no headset is loaded.
		public static string loadedDeviceName = string.Empty;
	}

	public static class InputTracking
	{
		/// <summary>
		/// The node is ignored, so the eyes and the head all give the same rotation, where Unity
		/// reports each node's own pose.
		/// </summary>
		public static Quaternion GetLocalRotation(VRNode node)
		{
			return Engine.headRotation;
		}

		// Makes the current head orientation the forward one.
		public static void Recenter()
		{
			Engine.headRotation = Quaternion.identity;
		}
	}
}

namespace UnityEngine.Assertions
{
	public static class Assert
	{
	}
}

namespace UnityStandardAssets.CrossPlatformInput
{
	public static class CrossPlatformInputManager
	{
	}
}

namespace UnityEngine
{
	public class UnityException : System.Exception
	{
		public UnityException(string message) : base(message)
		{
		}
	}
}
