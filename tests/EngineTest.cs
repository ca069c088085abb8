using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from an empty engine and its own save folder.
public abstract class EngineTest : IDisposable
{
	protected readonly string saveFolder;

	protected EngineTest()
	{
		Engine.Clear();
		saveFolder = Path.Combine(Path.GetTempPath(), "lightcycle-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(saveFolder);
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", saveFolder);
	}

	public void Dispose()
	{
		Engine.Clear();
		Directory.Delete(saveFolder, true);
	}

	protected string SaveFile
	{
		get { return Path.Combine(saveFolder, "playerInfo.dat"); }
	}

	// A new GameManager, started as the engine starts it.
	protected static GameManager StartGameManager(bool debugMode = false)
	{
		GameObject go = new GameObject("GameManager");
		go.SetActive(false);
		GameManager gameManager = go.AddComponent<GameManager>();
		Engine.Set(gameManager, "debugMode", debugMode);
		go.SetActive(true);
		Engine.Frame();
		return gameManager;
	}

	// A scripted object built inactive, its fields set, then woken as a scene load does.
	protected static T Build<T>(string name, params (string field, object value)[] fields) where T : MonoBehaviour
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		T script = go.AddComponent<T>();
		foreach ((string field, object value) in fields)
			Engine.Set(script, field, value);
		go.SetActive(true);
		return script;
	}
}
