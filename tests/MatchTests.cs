/*
 * Plays the Grid scene through rounds and whole matches and checks what they record:
 * MatchController's round wins, disc kills and match winner, GameManager's per-cause counters, the
 * countdown that enables movement, and the pause menu. Each test first loads Grid with LoadGrid
 * (three frames, countdown begun) or StartRound (4.2 s more, cycles moving). A round is then
 * decided in one of two ways. Either a tagged collider is placed on a cycle body and a frame is
 * run so the collision is met, or playerIsDead entries are set and RoundController.FullUpdate is
 * called directly. Controllers are read through their static instances because the test expects a
 * new RoundController after a round ends.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using VRStandardAssets.Utils;
using Xunit;

public class MatchTests : GridTest
{
	[Fact]
	public void MatchColoursCyclesCountsDownAndEndsTheRoundOnADeath()
	{
		LoadGrid();
		MatchController match = MatchController.matchController;
		// Player 1 must be white and the three computers black, while all four emission colours
		// differ.
		Assert.Equal(GameColors.BodyColor.White, match.players[0].bodyColor);
		Assert.All(match.players.Skip(1), p => Assert.Equal(GameColors.BodyColor.Black, p.bodyColor));
		Assert.Equal(4, match.players.Select(p => p.emissionColor).Distinct().Count());

		MovePlayer move = Get<MovePlayer>("Player1");
		// At 1.1 s the countdown's GridOnline sound plays but movement is still off. At 4.6 s in
		// total (1.1 + 3.5) movement is on and the music plays.
		Engine.Run(1.1f);
		Assert.True(Get<AudioSource>("GridOnline").isPlaying);
		Assert.False(move.enabled);
		Engine.Run(3.5f);
		Assert.True(move.enabled);
		Assert.True(Get<AudioSource>("GridMusic").isPlaying);

		// The box is tagged Wall and sits on Player1's body, so the next frame counts a wall
		// death. The player loses, and exactly one computer takes the round, so the sum is 1 while
		// index 0 stays 0.
		Obstacle("Barrier", "Wall", BodyOf("Player1"));
		Engine.Frame();
		Assert.Equal(1, match.roundWins.Sum());
		Assert.Equal(0, match.roundWins[0]);
		Assert.Equal(1, GameManager.gameManager.playerStats.roundLosses);
		Assert.Equal(1, GameManager.gameManager.playerStats.wallDeaths);

		RoundController round = RoundController.roundController;
		// Seven seconds carries past the round's end into a new one. winner + 1 maps the array
		// index 0 to 3 onto the names Player1 to Player4, and only the winner's first star is lit.
		Engine.Run(7f);
		Assert.NotSame(round, RoundController.roundController);
		Assert.True(GameManager.gameManager.playerStats.playTime > 0);
		int winner = System.Array.IndexOf(match.roundWins, 1);
		Assert.True(Part("Player" + (winner + 1), "Star1").activeSelf);
		Assert.False(Part("Player" + (winner + 1), "Star2").activeSelf);
	}

	// Computers dead when the player dies, as "1 2 3"; the winners the code may draw.
	[Theory]
	[InlineData("1 2 3", "")]
	[InlineData("2 3", "1")]
	[InlineData("1 3", "2")]
	[InlineData("1 2", "3")]
	[InlineData("3", "12")]
	[InlineData("1", "23")]
	[InlineData("2", "13")]
	[InlineData("", "123")]
	public void PlayersDeathGivesTheRoundToASurvivorOrADraw(string dead, string winners)
	{
		// Indexes in dead name the computers 1 to 3, and FullUpdate(0) reports the player's own
		// death. For example, dead "3" leaves computers 1 and 2 alive, so either may win, while "1
		// 2 3" leaves no survivor and must count a draw.
		LoadGrid();
		foreach (string index in dead.Split(' ', System.StringSplitOptions.RemoveEmptyEntries))
			RoundController.roundController.playerIsDead[int.Parse(index)] = true;

		RoundController.roundController.FullUpdate(0);

		int[] wins = MatchController.matchController.roundWins;
		Assert.Equal(winners == "" ? 0 : 1, wins.Sum());
		Assert.Equal(winners == "" ? 1 : 0, GameManager.gameManager.playerStats.roundDraws);
		// '0' + index turns the winning index into its digit; index 2 gives '2', which must appear
		// in winners.
		if (winners != "")
			Assert.Contains((char)('0' + System.Array.IndexOf(wins, 1)), winners);
	}

	[Fact]
	public void LastComputerDownWinsTheRoundAndAThirdWinEndsTheMatch()
	{
		StartRound();
		MatchController match = MatchController.matchController;
		// Two earlier wins make this round the player's third, which should end the match.
		match.roundWins[0] = 2;
		// Computers 1 to 3 are reported dead in turn. The later FullUpdate(0) for the player must
		// not turn the won round into a loss.
		for (int i = 1; i < 4; i++)
			RoundController.roundController.FullUpdate(i);
		RoundController.roundController.FullUpdate(0);

		Assert.Equal(3, match.roundWins[0]);
		Assert.Equal(0, match.matchWinner);
		Assert.Equal(1, GameManager.gameManager.playerStats.roundWins);
		Assert.Equal(0, GameManager.gameManager.playerStats.roundLosses);
		Assert.Equal(1, GameManager.gameManager.playerStats.matchWins);
		// Twelve seconds lets the match end lead into the GridWin scene.
		Engine.Run(12f);
		Assert.Equal("GridWin", SceneManager.GetActiveScene().name);

		// Back in the main menu the match is over: the next one starts with no wins and no kills.
		match.discKills = 1;
		// An empty MainMenu loader gives ToScene a scene to load.
		Engine.scenes["MainMenu"] = () => { };
		MySceneManager.mySceneManager.ToScene(MySceneManager.Scenes.MainMenu, true);
		Engine.Run(1f);
		LoadGrid();
		Assert.Equal(new int[4], MatchController.matchController.roundWins);
		Assert.Equal(0, MatchController.matchController.discKills);
	}

	// Player 3 meets the player head-on while 2 and 4 are down: both die, so no one wins the round.
	[Fact]
	public void HeadOnCrashLeavesTheOtherCycleOutOfTheWinners()
	{
		LoadGrid();
		RoundController.roundController.playerIsDead[1] = true;
		RoundController.roundController.playerIsDead[3] = true;
		// Player3's root is moved by the offset between the two bodies, so their CycleBody
		// colliders overlap. With indexes 1 and 3 already dead, both remaining cycles die and the
		// round is a draw.
		GameObject.Find("Player3").transform.position += BodyOf("Player1") - BodyOf("Player3");

		Engine.Frame();

		Assert.Equal(0, MatchController.matchController.roundWins.Sum());
		Assert.Equal(1, GameManager.gameManager.playerStats.roundDraws);
	}

	// The victim meets a part of another cycle; the cause is counted as a death of the player or
	// a kill of the player's.
	[Theory]
	[InlineData("Player1", "TrailCollider", "trailDeaths")]
	[InlineData("Player1", "Wall", "wallDeaths")]
	[InlineData("Player1", "BackCollider", "cutoffDeaths")]
	[InlineData("Player1", "Disc", "discDeaths")]
	[InlineData("Player1", "Bomb", "bombDeaths")]
	[InlineData("Player1", "CycleBody", "headonDeaths")]
	[InlineData("Player1", "ShieldedCycleBody", "shieldDeaths")]
	[InlineData("Player2", "TrailCollider", "trailKills")]
	[InlineData("Player2", "BackCollider", "cutoffKills")]
	[InlineData("Player2", "Disc", "discKills")]
	[InlineData("Player2", "Bomb", "bombKills")]
	[InlineData("Player2", "ShieldedCycleBody", "shieldKills")]
	public void DeathsAndKillsAreCountedByCause(string victim, string cause, string stat)
	{
		LoadGrid();
		string other = victim == "Player1" ? "Player2" : "Player1";
		Vector3 at = BodyOf(victim);
		// For body causes the other cycle itself is moved onto the victim. A shielded body is made
		// invincible through ComputerCollision when the other cycle is a computer, and through
		// PlayerCollision when it is the player.
		if (cause.EndsWith("CycleBody"))
		{
			GameObject body = Part(other, "CycleBody");
			if (cause.StartsWith("Shielded") && victim == "Player1")
				body.GetComponent<ComputerCollision>().isInvincible = true;
			else if (cause.StartsWith("Shielded"))
				body.GetComponent<PlayerCollision>().isInvincible = true;
			GameObject.Find(other).transform.position += at - BodyOf(other);
		}
		else if (cause == "TrailCollider")
			Obstacle(cause, cause, at, GameObject.Find(other + "Trail").transform);
		else
			Obstacle(cause, cause == "Wall" ? "Wall" : other, at);

		Engine.Frame();

		Assert.Equal(1, Stat(GameManager.gameManager.playerStats, stat));
		// For a kill, the same counter in MatchController and the "+1" HUD text are checked, and
		// one frame later Player2 must be gone.
		if (victim == "Player2")
		{
			Assert.Equal(1, (int)Field(MatchController.matchController, stat));
			Assert.StartsWith("+1", ((UnityEngine.UI.Text)Field(PlayerController.playerController, "text")).text);
			Engine.Frame();
			Assert.Null(GameObject.Find("Player2"));
		}
	}

	[Fact]
	public void BackButtonPausesTheRoundAndClosingResumesIt()
	{
		StartRound();
		AudioSource music = Get<AudioSource>("GridMusic");
		Transform player = GameObject.Find("Player1").transform;
		GameObject stars = Part("Player1", "Stars");

		// Escape opens the pause menu. The position taken after that frame must not change while
		// time is stopped.
		Engine.keys.Add(KeyCode.Escape);
		Engine.Frame();
		Vector3 paused = player.position;
		Engine.Run(1f);

		Assert.Equal(0f, Time.timeScale);
		Assert.True(RoundController.roundController.isPaused);
		Assert.Equal(paused, player.position);
		Assert.False(music.isPlaying);
		Assert.False(stars.activeSelf);

		// Pressing Close must restore time, music and stars, and the cycle must move again.
		GameObject.Find("Close").GetComponent<VRInteractiveItem>().Down();
		Engine.Run(0.5f);

		Assert.Equal(1f, Time.timeScale);
		Assert.False(RoundController.roundController.isPaused);
		Assert.True(music.isPlaying);
		Assert.True(stars.activeSelf);
		Assert.NotEqual(paused, player.position);
	}
}
