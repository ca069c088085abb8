/*
 * Starts loading the MainMenu scene in the background at Start but holds activation until
 * LoadMainMenu is called.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenuAnimationSceneController : MonoBehaviour
{
	//AsyncOperation init.
	private AsyncOperation async;

	// Init AsyncOperation async.
	void Start()
	{
		async = SceneManager.LoadSceneAsync("MainMenu");
		async.allowSceneActivation = false;
	}

	// Load MainMenu Scene.
	public void LoadMainMenu()
	{
		StartCoroutine(LoadMainMenuCoroutine());
	}

// Async.
	private IEnumerator LoadMainMenuCoroutine()
	{
		// Unity holds reported progress at 0.9 while activation is blocked, so reaching it means
		// loading has finished.
		while (async.progress < 0.9f)
			yield return null;
		async.allowSceneActivation = true;
	}
}
