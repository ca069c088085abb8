/*
 * Runs the post-match results board. Start computes a credit award from match kills, the match
 * result, the player's level and colour bonuses, and writes each part into a Text. DisplayResults,
 * run by the scene controller after its intro audio, reveals those parts one per second, awards
 * experience and then the credits, and shows the level-up canvas if CreditsCanvasController
 * reports a level gain. Afterwards, RefillPowerups lets the player buy back, once, the power-ups
 * used this match.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using UnityEngine.UI;

public class GridWinCanvasController : MonoBehaviour
{
	public static GridWinCanvasController gridWinCanvasController;

	// Private serialized fields.
	[SerializeField]
	private AudioSource boom;
	[SerializeField]
	private GameObject 	levelUpCanvas;
	[SerializeField]
	private GameObject	mainMenu;
	[SerializeField]
	private GameObject	refillPowerups;
	[SerializeField]
	private AudioSource	errorAudio;
	[SerializeField]
	private AudioSource	notEnoughCredits;
	[SerializeField]
	private Text[] 		gridCanvasText;

	// Private fields.
	private int		totalCredits;
	/// <summary>
	/// Set after the first paid refill, so later presses only play the error sound.
	/// </summary>
	private bool 	refilled = false;

	void Awake()
	{
		gridWinCanvasController = this;
	}

	// Calculate total credits.
	void Start()
	{
		// Computed once here. The scene controller activates the board well before it starts
		// DisplayResults, so the totals are ready before they are revealed.
		CalculateCredits();
	}

	// Calculate and dislay credits before revaling.
	void CalculateCredits()
	{
		// Initialize variables.
		int level 		= 250;
		// The base level award is 250. The match award is 100 only when matchWinner is 0,
		// otherwise 0.
		int match 		= 0;

		// Final state of game.
		if (MatchController.matchController.matchWinner == 0)
			match = 100;

		// Example: 3 trail kills and 1 bomb kill give trail 30 and bomb 60 before any colour
		// bonus.
		int trail 		= MatchController.matchController.trailKills  * 10;
		int cutoff 		= MatchController.matchController.cutoffKills * 80;
		int shield 		= MatchController.matchController.shieldKills * 40;
		int disc 		= MatchController.matchController.discKills   * 20;
		int bomb 		= MatchController.matchController.bombKills   * 60;

		GameColors.BodyColor bodyColor = GameManager.gameManager.player1.bodyColor;
		GameColors.EmissionColor emissionColor = GameManager.gameManager.player1.emissionColor;

		// Add bonuses if certain colors are chosen.
		if (emissionColor == GameColors.EmissionColor.Blue)
		{
			// Only the kill type matching the emission colour gets a bonus: ×1.5 truncated on a
			// white body, ×2 on black. For example, 3 trail kills on white and blue give (int)(30 ×
			// 1.5) = 45.
			if (bodyColor == GameColors.BodyColor.White) trail = (int)(trail * 1.5);
			else if (bodyColor == GameColors.BodyColor.Black) trail *= 2;
			else Debug.LogError("Could not identify bodyColor");
		}
		else if (emissionColor == GameColors.EmissionColor.Green)
		{
			if (bodyColor == GameColors.BodyColor.White) cutoff = (int)(cutoff * 1.5);
			else if (bodyColor == GameColors.BodyColor.Black) cutoff *= 2;
			else Debug.LogError("Could not identify bodyColor");
		}
		else if (emissionColor == GameColors.EmissionColor.Yellow)
		{
			if (bodyColor == GameColors.BodyColor.White) shield = (int)(shield * 1.5);
			else if (bodyColor == GameColors.BodyColor.Black) shield *= 2;
			else Debug.LogError("Could not identify bodyColor");
		}
		else if (emissionColor == GameColors.EmissionColor.Pink)
		{
			if (bodyColor == GameColors.BodyColor.White) disc = (int)(disc * 1.5);
			else if (bodyColor == GameColors.BodyColor.Black) disc *= 2;
			else Debug.LogError("Could not identify bodyColor");
		}
		else if (emissionColor == GameColors.EmissionColor.Purple)
		{
			if (bodyColor == GameColors.BodyColor.White) bomb = (int)(bomb * 1.5);
			else if (bodyColor == GameColors.BodyColor.Black) bomb *= 2;
			else Debug.LogError("Could not identify bodyColor");
		}
		else if (emissionColor == GameColors.EmissionColor.Red)
		{
			// Red boosts the match award instead, so it adds nothing after a loss, where match is
			// 0. A white and red win gives 150 and a black and red win 200.
			if (bodyColor == GameColors.BodyColor.White) match = (int)(match * 1.5);
			else if (bodyColor == GameColors.BodyColor.Black) match *= 2;
			else Debug.LogError("Could not identify bodyColor");
		}
		else
			Debug.LogError("Could not identify emissionColor");

		// Add ten credits for every two levels.
		level += (int)System.Math.Floor((GameManager.gameManager.level-1) / 2f) * 10; // Round down.

		// Calculate total credits.
		totalCredits = level + match + cutoff + disc + trail + shield + bomb;

		// Display credit breakdown.
		gridCanvasText[0].text = "+" + level.ToString();
		// Labels follow the fixed order level, match, trail, cutoff, shield, disc, bomb, total, so
		// gridCanvasText needs eight entries in that order.
		gridCanvasText[1].text = "+" + match.ToString();
		gridCanvasText[2].text = "+" + trail.ToString();
		gridCanvasText[3].text = "+" + cutoff.ToString();
		gridCanvasText[4].text = "+" + shield.ToString();
		gridCanvasText[5].text = "+" + disc.ToString();
		gridCanvasText[6].text = "+" + bomb.ToString();
		// Example: at level 5 the level award is 250 + floor(4 / 2) × 10 = 270; with a 100 win and
		// 45 trail credits the total shown is +415.
		gridCanvasText[7].text = "+" + totalCredits.ToString();
	}

	// Coroutine for animating each grid canvas piece followed by credit increasing.
	public IEnumerator DisplayResults()
	{
		// Disable reaction to buttons.
		MySceneManager.mySceneManager.acceptInput = false;

		// Animate scoreboard w/ boom sound.
		for(int i = 0; i < gridCanvasText.Length; i++)
		{
			// Activates each Text's parent one per second, so eight labels take eight seconds
			// before experience is awarded.
			gridCanvasText[i].transform.parent.gameObject.SetActive(true);
			boom.Play();
			yield return new WaitForSeconds(1f);
		}

		// Increase experience followed by credits count up.
		int winExp = 1;
		// Experience is 1 per match, or 2 when matchWinner is 0.
		if (MatchController.matchController.matchWinner == 0)
			winExp += 1;
		// Experience, the pause and the credit count-up run in sequence, each awaited before the
		// next starts.
		yield return StartCoroutine(CreditsCanvasController.creditsCanvasController.IncreaseExperienceCoroutine(winExp));
		yield return new WaitForSeconds(0.5f);
		yield return StartCoroutine(CreditsCanvasController.creditsCanvasController.ChangeCreditsCoroutine(totalCredits));
		// On a level gain the level-up canvas replaces this board. The main menu and refill
		// buttons below are enabled either way.
		if (CreditsCanvasController.creditsCanvasController.didLevelUp)
		{
			yield return new WaitForSeconds(0.5f);
			levelUpCanvas.SetActive(true);
			gameObject.SetActive(false);
		}

		mainMenu.SetActive(true);
		refillPowerups.SetActive(true);

		// Enable reaction to buttons.
		MySceneManager.mySceneManager.acceptInput = true;
	}

	// Refill results screen.
	public void RefillPowerups()
	{
		// Costs 25 credits per power-up used this match. For example, powerupsUsed {2, 0, 1} sums
		// to 3 and costs 75.
		int refillCost = 25;
		int[] powerupsUsed = MatchController.matchController.powerupsUsed;
		int sum = powerupsUsed.Sum();
		// Refused with only the error sound once refilled, or when nothing was used.
		if (refilled || sum == 0)
			errorAudio.Play();
		else if (refillCost * sum > GameManager.gameManager.credits)
		{
			// Display error sounds and message.
			errorAudio.Play();
			notEnoughCredits.PlayDelayed(0.1f);
		}
		else
		{
			refilled = true;
			CreditsCanvasController.creditsCanvasController.ChangeCredits(-refillCost * sum);
			// Adds each used count back by index, so powerupsUsed and GameManager.powerups must
			// list types in the same order.
			for (int i = 0; i < powerupsUsed.Length; i++)
				GameManager.gameManager.powerups[i] += powerupsUsed[i];
			GameManager.gameManager.Save();
		}
	}
}
