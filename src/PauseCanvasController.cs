/*
 * Pauses the game while its canvas is active. Enabling it sets isPaused, stops time, hides the
 * stars and HUD if they were showing, pauses every audio source and switches to the faded mixer
 * snapshot, and disabling it undoes each step. The turnedOff flags make sure only objects this
 * canvas hid are shown again.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


public class PauseCanvasController : SettingsCanvasController {
	[SerializeField]
	GameObject hudCanvas;
	[SerializeField]
	GameObject stars;
	[SerializeField]
	UnityEngine.Audio.AudioMixerSnapshot defaultSnapshot;
	[SerializeField]
	UnityEngine.Audio.AudioMixerSnapshot fadedSnapshot;

	AudioSource[] audioSources;

	bool turnedOffHUDCanvas = false;
	bool turnedOffStars = false;


	protected override void Awake() {
		base.Awake();

		// Only sources present at Awake are listed; entries destroyed later read as null and are
		// skipped in the loops.
		audioSources = FindObjectsOfType(typeof(AudioSource)) as AudioSource[];
	}

	void Start () {
		// Hides itself at start; MovePlayer activates it again on Escape.
		gameObject.SetActive(false);
	}

	protected override void OnEnable() {
		base.OnEnable();

		RoundController.roundController.isPaused = true;
		Time.timeScale = 0f;

		if (stars.activeInHierarchy) {
			stars.SetActive(false);
			turnedOffStars = true;
		}

		if (hudCanvas.activeInHierarchy) {		
			hudCanvas.SetActive(false);
			turnedOffHUDCanvas = true;
		}

		for (int i=0; i<audioSources.Length; i++) {
			if (audioSources[i]) {
				audioSources[i].Pause();
			}
		}

		for (int i=0; i<RoundController.roundController.playerColors.Length; i++) {
			RoundController.roundController.playerColors[i].annihilatedAudio.Pause();
			RoundController.roundController.playerColors[i].winAudio.Pause();
		}

		fadedSnapshot.TransitionTo(.01f);
	}


	void OnDisable() {
		if (turnedOffHUDCanvas) {
			hudCanvas.SetActive(true);
			turnedOffHUDCanvas = false;
		}

		if (turnedOffStars) {
			stars.SetActive(true);
			turnedOffStars = false;
		}

		for (int i=0; i<audioSources.Length; i++) {
			if (audioSources[i]) {
				audioSources[i].UnPause();
			}
		}

		for (int i=0; i<RoundController.roundController.playerColors.Length; i++) {
			RoundController.roundController.playerColors[i].annihilatedAudio.UnPause();
			RoundController.roundController.playerColors[i].winAudio.UnPause();
		}

		defaultSnapshot.TransitionTo(.01f);

		Time.timeScale = 1f;	
		RoundController.roundController.isPaused = false;
	}
}
