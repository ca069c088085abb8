using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Persists between scenes and switches between them, fading through black if asked
/// </summary>
public class MySceneManager : MonoBehaviour
{
	// Singleton object accessors for its scripts
	public static MySceneManager mySceneManager = null;

	// The scenes, named as they are built
	public enum Scenes
	{
		MainMenu, Grid, GridWin
	};

	// Full-screen image darkened during a fade, and the time the fade takes
	[SerializeField]
	private Image fadeImage;
	[SerializeField]
	private float fadeTime = 0.5f;

	// False while a scene switch runs
	[HideInInspector]
	public bool acceptInput = true;

	/// <summary>
	/// Sets the persisting instance of this object
	/// </summary>
	private void Awake()
	{
		// Make this persist between scenes
		if (mySceneManager == null)
		{
			mySceneManager = this;
			DontDestroyOnLoad(mySceneManager);
		}
		else if (this != mySceneManager)
		{
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// Switches to the given scene, blocking input meanwhile
	/// </summary>
	public void ToScene(Scenes scene, bool fade)
	{
		StartCoroutine(ToSceneCoroutine(scene, fade));
	}

	private IEnumerator ToSceneCoroutine(Scenes scene, bool fade)
	{
		acceptInput = false;

		// Darken the screen, in unscaled time so that a paused game fades too
		if (fade)
		{
			for (float time = 0f; time < fadeTime; time += Time.unscaledDeltaTime)
			{
				fadeImage.color = new Color(0f, 0f, 0f, time / fadeTime);
				yield return null;
			}
			fadeImage.color = Color.black;
		}

		// The match kept across its rounds ends with the return to the main menu
		if (scene == Scenes.MainMenu && MatchController.matchController)
		{
			Destroy(MatchController.matchController.gameObject);
		}

		// The scene loads at the end of this frame
		SceneManager.LoadScene(scene.ToString());
		yield return null;

		if (fade)
		{
			fadeImage.color = Color.clear;
		}
		acceptInput = true;
	}
}
