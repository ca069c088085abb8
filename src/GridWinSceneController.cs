/*
 * Drives the results scene from Start. It picks the win audio and player colours, activates the
 * results and credits canvases, and plays the trumpet, win and results audio in turn. It then
 * waits for the results board to finish before switching music. Each wait lasts the current clip's
 * length, plus half a second after the win and results clips.
 */
using UnityEngine;
using System.Collections;

public class GridWinSceneController : MonoBehaviour
{
	// Private serialized fields.
	[SerializeField]
	private AudioSource 	trumpets;
	[SerializeField]
	private AudioSource 	matchWinsAudio;
	[SerializeField]
	private AudioSource		matchResults;
	[SerializeField]
	private AudioSource 	music1;
	[SerializeField]
	private AudioSource 	music2;
	[SerializeField]
	private GridWinCanvasController gridWinCanvasController;
	[SerializeField]
	private CreditsCanvasController creditCanvas;
	[SerializeField]
	private PlayerColors[] 	playerColors;
	[SerializeField]
	private GameObject[] 	winParticles;

	void Start()
	{
		StartCoroutine(GridWinAnimation());
	}

	IEnumerator GridWinAnimation()
	{
		// When mainMenu is false, only the first player model stays, and the clip is index 6 if
		// matchWinner is 0, else index 7. Otherwise every player is coloured and the winner's
		// emission colour picks the clip.
		if (!MyNetworkManager.myNetworkManager.mainMenu)
		{
			for (int i = 1; i < playerColors.Length; i++)
				playerColors[i].gameObject.SetActive(false);

			if (MatchController.matchController.matchWinner == 0)
				matchWinsAudio.clip = GameColors.gameColors.matchWinAudioClips[6];
			else
				matchWinsAudio.clip = GameColors.gameColors.matchWinAudioClips[7];
		}
		// Set all player colors.
		else
		{
			for (int i = 0; i < playerColors.Length; i++)
			{
				// players, playerColors and winParticles share the index i, so all three need at
				// least as many entries as playerColors.
				playerColors[i].thisPlayer = MatchController.matchController.players[i];
				playerColors[i].SetColors();

				// If match winner, then enable win particles and sound.
				if (i == MatchController.matchController.matchWinner)
				{
					winParticles[i].SetActive(true);
					matchWinsAudio.clip = GameColors.gameColors.matchWinAudioClips[(int)MatchController.matchController.players[i].emissionColor];
				}
			}
		}

		yield return null; // Prevent runtime cost from interfering w/ audio start.

		// Continue with grid win animation.
		gridWinCanvasController.gameObject.SetActive(true);
		creditCanvas.gameObject.SetActive(true);

		// Countdown Animation.
		trumpets.Play();
		yield return new WaitForSeconds(trumpets.clip.length);

		// Animation for result and those types of things.
		matchWinsAudio.Play();
		yield return new WaitForSeconds(matchWinsAudio.clip.length + 0.5f);
		matchResults.Play();
		yield return new WaitForSeconds(matchResults.clip.length + 0.5f);
		// Music switches only after DisplayResults, including its credit count-up, completes.
		yield return StartCoroutine(gridWinCanvasController.DisplayResults());

		// Turn off score countdown music.
		music2.enabled = true;
		music1.enabled = false;
	}
}
