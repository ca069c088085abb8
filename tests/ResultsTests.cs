/*
 * Tests the GridWin results scene: the winner's particles and audio, the eight-row reward board,
 * experience and level-up, credit counting and saving, and the refill button. Each test sets
 * fields on the MatchController made in the constructor, then loads the scene with LoadGridWin.
 * Engine.Run(30f) lets the count-up and the menu button appear before the end checks. Board reads
 * the controller's private gridCanvasText array by reflection. SavedCredits reloads the save file
 * to show what was actually written.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using VRStandardAssets.Utils;
using Xunit;

public class ResultsTests : GridTest
{
	private readonly MatchController match;

	public ResultsTests()
	{
		// The controller is created before GridWin loads, and the board reflects the values set on
		// it afterwards.
		match = Scenes.Make("MatchController").AddComponent<MatchController>();
		Engine.Frame();
	}

	private static void LoadGridWin()
	{
		SceneManager.LoadScene("GridWin");
		// Four frames are run before any check, and the tests expect the board's text to be
		// complete by then.
		for (int frame = 0; frame < 4; frame++)
			Engine.Frame();
	}

	private static string[] Board()
	{
		return Enumerable.Range(0, 8).Select(i => ((Text)((Text[])Field(GridWinCanvasController.gridWinCanvasController, "gridCanvasText"))[i]).text).ToArray();
	}

	private static int SavedCredits()
	{
		// Setting -1 first means any other value after Load must have come from the file.
		GameManager.gameManager.credits = -1;
		GameManager.gameManager.Load();
		return GameManager.gameManager.credits;
	}

	[Fact]
	public void WonMatchShowsTheWinnerThenCountsExperienceAndCreditsUp()
	{
		match.matchWinner = 0;
		match.trailKills = 3;
		match.bombKills = 1;
		LoadGridWin();

		Assert.True(GameObject.Find("WinParticles1").activeSelf);
		Assert.Null(GameObject.Find("WinParticles2"));
		Assert.Same(GameColors.gameColors.matchWinAudioClips[0], Get<AudioSource>("MatchWins").clip);
		// The eighth row is the sum of the other seven: 250 + 100 + 45 + 60 = 455, which is also
		// the credit total saved later.
		Assert.Equal(new[] { "+250", "+100", "+45", "+0", "+0", "+0", "+60", "+455" }, Board());
		// Row objects are not found yet at this point, so the board text is read through the
		// controller's array instead.
		Assert.Null(GameObject.Find("Row0"));

		Engine.Run(30f);
		Assert.NotNull(GameObject.Find("MainMenuButton"));
		Assert.True(MySceneManager.mySceneManager.acceptInput);
		Assert.Equal(2, GameManager.gameManager.level);
		Assert.True(GameObject.Find("LevelUpCanvas").activeSelf);
		Assert.Equal("<color=red>Level</color> 2", GameObject.Find("LevelUpCanvas").GetComponentsInChildren<Text>()[0].text);
		Assert.Equal(455, SavedCredits());
	}

	[Fact]
	public void LostMatchGivesOnePointAndNoLevelUp()
	{
		// The particles are numbered one above the winner index: winner 2 shows WinParticles3, and
		// winner 0 shows WinParticles1 above.
		match.matchWinner = 2;
		LoadGridWin();
		Engine.Run(30f);

		Assert.True(GameObject.Find("WinParticles3").activeSelf);
		Assert.Equal("+0", Board()[1]);
		Assert.Equal(1, GameManager.gameManager.level);
		Assert.Equal(1, GameManager.gameManager.experience);
		Assert.Null(GameObject.Find("LevelUpCanvas"));
		// Only the first row's 250 is earned; the second row reads +0 for a lost match.
		Assert.Equal(250, SavedCredits());
	}

	// One kill of each kind at level 5: the emission colour doubles its part on a black body and
	// adds half on a white one; red raises the match award, which a lost match doesn't have.
	[Theory]
	[InlineData(0, 0, 0, 2, 15)]
	[InlineData(1, 0, 0, 2, 20)]
	[InlineData(0, 1, 0, 3, 120)]
	[InlineData(1, 1, 0, 3, 160)]
	[InlineData(0, 2, 0, 4, 60)]
	[InlineData(1, 2, 0, 4, 80)]
	[InlineData(0, 3, 0, 5, 30)]
	[InlineData(1, 3, 0, 5, 40)]
	[InlineData(0, 4, 0, 6, 90)]
	[InlineData(1, 4, 0, 6, 120)]
	[InlineData(0, 5, 0, 1, 150)]
	[InlineData(1, 5, 0, 1, 200)]
	[InlineData(1, 5, 1, 1, 0)]
	public void CreditAwardAddsKillsMatchLevelAndTheColourBonus(int body, int emission, int winner, int part, int bonus)
	{
		GameManager.gameManager.player1 = new GameManager.Player((GameColors.BodyColor)body, (GameColors.EmissionColor)emission);
		GameManager.gameManager.level = 5;
		match.matchWinner = winner;
		match.trailKills = match.cutoffKills = match.shieldKills = match.discKills = match.bombKills = 1;

		LoadGridWin();

		// These are the expected rows with one kill of each kind at level 5. The colour bonus
		// replaces the entry at index part, and the last row is the sum. With body 0, emission 0
		// and winner 0, index 2 becomes 15, giving 270 + 100 + 15 + 80 + 40 + 20 + 60 = 585. With
		// winner 1 and emission 5, index 1 becomes 0.
		int[] parts = { 270, 100, 10, 80, 40, 20, 60 };
		parts[part] = bonus;
		Assert.Equal(parts.Select(p => "+" + p).Append("+" + parts.Sum()), Board());
	}

	// Under 50 credits move one a frame, more move five first, then ten a frame; both save.
	[Theory]
	[InlineData(30, 1)]
	[InlineData(125, 15)]
	[InlineData(-125, -15)]
	public void CreditsCountUpAndAreSaved(int change, int firstStep)
	{
		GameManager.gameManager.credits = 200;
		LoadGridWin();

		// The first step lands inside the ChangeCredits call itself: 200 becomes 201 for a change
		// of 30 and 215 for 125, before any frame runs.
		CreditsCanvasController.creditsCanvasController.ChangeCredits(change);
		Assert.Equal(200 + firstStep, GameManager.gameManager.credits);
		Engine.Run(1f);

		// After one second, both the displayed text and the save file hold the full total.
		Assert.Equal((200 + change).ToString(), ((Text)Field(CreditsCanvasController.creditsCanvasController, "creditsText")).text);
		Assert.Equal(200 + change, SavedCredits());
	}

	private static void Refill()
	{
		GameObject.Find("RefillButton").GetComponent<VRInteractiveItem>().Down();
		Engine.Run(1f);
	}

	[Fact]
	public void RefillBuysBackUsedPowerupsOnce()
	{
		match.matchWinner = 2;
		// Three power-ups were used, so the refill costs 75 (100 down to 25). Each count is
		// restored by the amount used: 5 + 2 = 7 and 5 + 1 = 6.
		match.powerupsUsed = new[] { 2, 0, 1, 0 };
		LoadGridWin();
		Engine.Run(30f);
		GameManager.gameManager.credits = 100;

		Refill();
		Assert.Equal(25, GameManager.gameManager.credits);
		Assert.Equal(new[] { 7, 5, 6, 5 }, GameManager.gameManager.powerups);
		Assert.Equal(25, SavedCredits());

		// A second press on the same results screen is refused with the error sound, and credits
		// stay at 25.
		GameObject.Find("RefillButton").GetComponent<VRInteractiveItem>().Down();
		Assert.True(Get<AudioSource>("ErrorAudio").isPlaying);
		Engine.Run(1f);
		Assert.Equal(25, GameManager.gameManager.credits);
	}

	[Theory]
	[InlineData(0, 1000, false)]
	[InlineData(3, 74, true)]
	public void RefillIsRefusedWithNothingUsedOrTooFewCredits(int used, int credits, bool notEnough)
	{
		match.matchWinner = 2;
		// Two refusals are covered. With nothing used, there is nothing to refill. With three
		// used, the cost of 75 is one more than the 74 credits held.
		match.powerupsUsed = new[] { used, 0, 0, 0 };
		LoadGridWin();
		Engine.Run(30f);
		GameManager.gameManager.credits = credits;

		GameObject.Find("RefillButton").GetComponent<VRInteractiveItem>().Down();

		Assert.True(Get<AudioSource>("ErrorAudio").isPlaying);
		Engine.Run(0.2f);
		Assert.Equal(notEnough, Get<AudioSource>("NotEnoughCredits").isPlaying);
		Assert.Equal(credits, GameManager.gameManager.credits);
		Assert.Equal(5, GameManager.gameManager.powerups[0]);
	}
}
