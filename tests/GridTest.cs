using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

// Tests that run the start's Grid scene: the kept objects are built and started first.
public abstract class GridTest : EngineTest
{
	protected GridTest()
	{
		Random.InitState(7);
		Scenes.Register();
		Scenes.Kept();
		Engine.Frame();
	}

	// Loads Grid and runs until the round's countdown has begun.
	protected static void LoadGrid()
	{
		SceneManager.LoadScene("Grid");
		for (int frame = 0; frame < 3; frame++)
			Engine.Frame();
	}

	// Loads Grid and runs until the countdown is over and the cycles move.
	protected static void StartRound()
	{
		LoadGrid();
		Engine.Run(4.2f);
	}

	// A part of a cycle, active or not.
	protected static GameObject Part(string cycle, string part)
	{
		return Find(GameObject.Find(cycle).transform, part);
	}

	private static GameObject Find(Transform node, string name)
	{
		if (node.name == name)
			return node.gameObject;
		for (int i = 0; i < node.childCount; i++)
		{
			GameObject found = Find(node.GetChild(i), name);
			if (found != null)
				return found;
		}
		return null;
	}

	protected static T Get<T>(string name)
	{
		return GameObject.Find(name).GetComponent<T>();
	}

	protected static Vector3 BodyOf(string cycle)
	{
		return Part(cycle, "CycleBody").transform.position;
	}

	// A box named and tagged as a part, standing where it is met next frame.
	protected static GameObject Obstacle(string name, string tag, Vector3 at, Transform parent = null)
	{
		GameObject go = Scenes.Make(name, parent, tag);
		go.transform.position = at;
		go.AddComponent<BoxCollider>();
		return go;
	}

	protected static object Field(object target, string name)
	{
		return target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(target);
	}

	protected static int Stat(GameManager.Stats stats, string name)
	{
		return (int)Field(stats, name);
	}
}
