using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Networking.Match;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using VRStandardAssets.Utils;
using Xunit;

// This device hosts; the test plays the other device: it joins, drives (its player's pose arrives
// each frame) and leaves.
public class OnlineTests : EngineTest
{
	private readonly NetworkConnection other = new NetworkConnection();
	private Vector3 otherAt = new Vector3(10, 0, -12);

	public OnlineTests()
	{
		OnlineScenes.Register();
		OnlineScenes.Kept();
		SceneManager.LoadScene("MainMenu");
		Run(0.1f);
	}

	private static string NetworkText
	{
		get { return GameObject.Find("NetworkText").GetComponent<Text>().text; }
	}

	private static NetworkPlayerController Player(bool local)
	{
		return ((NetworkPlayerController[])UnityEngine.Object.FindObjectsOfType(typeof(NetworkPlayerController))).FirstOrDefault(p => p.isLocalPlayer == local);
	}

	private static int Stars(bool local)
	{
		return Player(local).GetComponentsInChildren<Transform>().Count(t => t.name.StartsWith("Star") && t.name != "Stars");
	}

	private void Step()
	{
		Engine.Frame();
		if (Player(false))
			Player(false).transform.position = otherAt;
	}

	private void Run(float seconds)
	{
		for (double end = Time.unscaledTime + seconds - 1e-4; Time.unscaledTime < end; )
			Step();
	}

	private void RunUntil(Func<bool> done)
	{
		for (double end = Time.unscaledTime + 60; !done(); Step())
			Assert.True(Time.unscaledTime < end, "timed out");
	}

	// Runs until the next scene loads and names it.
	private string NextScene()
	{
		Scene scene = SceneManager.GetActiveScene();
		RunUntil(() => SceneManager.GetActiveScene() != scene);
		return SceneManager.GetActiveScene().name;
	}

	private void Press()
	{
		GameObject.Find("PlayCanvasOnline").GetComponent<VRInteractiveItem>().Down();
	}

	private void RoundStarts()
	{
		RunUntil(() => Player(true) && Player(true).GetComponent<NetworkMovePlayer>().enabled);
	}

	// Hosts a match that the other device joins, and runs until the round starts.
	private void StartRound()
	{
		Press();
		Run(0.1f);
		NetworkServer.AddExternalConnection(other);
		RoundStarts();
	}

	// Once the host has passed, the other cycle jumps across the host's trail.
	private void OtherCrossesTrail()
	{
		Run(1.5f);
		otherAt = new Vector3(-10, 0, -12);
		Step();
	}

	[Fact]
	public void OnlineMatchFromThePressToTheResults()
	{
		Assert.Equal("", NetworkText);
		Press();
		Assert.Equal("Finding new match...", NetworkText);
		Step();
		Assert.Equal("Creating new match...", NetworkText);
		Step();
		Assert.Equal("Waiting for one more player... (0)", NetworkText);
		Run(5);
		Assert.Equal("Waiting for one more player... (5)", NetworkText);

		NetworkServer.AddExternalConnection(other);
		Assert.Equal("NetworkGrid", NextScene());
		Step();
		foreach (string name in new[] { "ServerTrailColliders", "ClientTrailColliders", "GridOnline", "GridMusic", "WinAudio", "ErrorAudio" })
			Assert.NotNull(GameObject.Find(name));
		Assert.NotNull(UnityEngine.Object.FindObjectOfType(typeof(ObjectPool)));
		Assert.NotNull(NetworkMatchController.networkMatchController);
		Assert.True(Player(true).isServer && Player(false).isServer);
		RoundStarts();
		Assert.True(NetworkRoundController.networkRoundController.isServer);

		// Round 1: the host drives north into the wall; rounds 2 to 4: the other crosses its trail.
		Assert.Equal("NetworkGrid", NextScene());
		Assert.Equal(1, NetworkMatchController.networkMatchController.clientRoundWins);
		for (int round = 2; round <= 4; round++)
		{
			otherAt = new Vector3(10, 0, -12);
			RoundStarts();
			Step();
			Assert.Equal((round - 2, 1), (Stars(true), Stars(false)));
			OtherCrossesTrail();
			Assert.Equal(round < 4 ? "NetworkGrid" : "GridWin", NextScene());
		}
		Assert.Equal(3, NetworkMatchController.networkMatchController.serverRoundWins);
		Assert.Equal(0, MatchController.matchController.matchWinner);

		RunUntil(() => GameObject.Find("Row7"));
		string[] rows = Enumerable.Range(0, 8).Select(i => GameObject.Find("Row" + i).GetComponentsInChildren<Text>()[0].text).ToArray();
		Assert.Equal(new[] { "+250", "+100", "+45", "+0", "+0", "+0", "+0", "+395" }, rows);
		RunUntil(() => GameObject.Find("MainMenuButton"));
		Assert.Equal((395, 2), (GameManager.gameManager.credits, GameManager.gameManager.level));
		GameManager.Stats online = GameManager.gameManager.onlineStats;
		Assert.Equal((1, 3, 1, 3, 1), (online.matchWins, online.roundWins, online.roundLosses, online.trailKills, online.wallDeaths));

		// A second match starts at 0-0: one round win doesn't end it.
		MySceneManager.mySceneManager.ToScene(MySceneManager.Scenes.MainMenu, false);
		Assert.Equal("MainMenu", NextScene());
		otherAt = new Vector3(10, 0, -12);
		StartRound();
		Assert.Equal((0, 0), (NetworkMatchController.networkMatchController.serverRoundWins, NetworkMatchController.networkMatchController.clientRoundWins));
		OtherCrossesTrail();
		Assert.Equal("NetworkGrid", NextScene());
		Assert.Equal(1, NetworkMatchController.networkMatchController.serverRoundWins);
	}

	// Who won the round from which collision, and what this device counts of it; the counters of
	// the other device come through RPCs that return here, on the server.
	[Theory]
	[InlineData("host hits the wall", "host", 0, 1, "roundLosses wallDeaths")]
	[InlineData("other hits the wall", "other", 1, 0, "roundWins")]
	[InlineData("other crosses the host's trail", "other", 1, 0, "roundWins trailKills")]
	[InlineData("head-on", "both", 0, 0, "roundDraws headonDeaths")]
	public void RoundGoesByTheCollision(string collision, string dead, int serverWins, int clientWins, string counted)
	{
		if (collision == "head-on")
			otherAt = Vector3.zero;
		StartRound();
		if (collision == "other hits the wall")
			otherAt = new Vector3(10, 0, 40);
		if (collision.Contains("trail"))
			OtherCrossesTrail();
		RunUntil(() => NetworkRoundController.networkRoundController.roundOver);
		Assert.Equal(dead == "host" || dead == "both", !Player(true).GetComponent<NetworkMovePlayer>().enabled);
		Assert.Equal(dead == "other" || dead == "both", !Player(false).GetComponent<NetworkMovePlayer>().enabled);

		Assert.Equal("NetworkGrid", NextScene());
		NetworkMatchController match = NetworkMatchController.networkMatchController;
		Assert.Equal((serverWins, clientWins), (match.serverRoundWins, match.clientRoundWins));
		GameManager.Stats online = GameManager.gameManager.onlineStats;
		foreach (FieldInfo field in typeof(GameManager.Stats).GetFields())
			if (field.FieldType == typeof(int))
				Assert.True((int)field.GetValue(online) == (counted.Split(' ').Contains(field.Name) ? 1 : 0), field.Name);
		Assert.True(online.playTime > 0);
		Assert.Equal(online.trailKills, MatchController.matchController.trailKills);
	}

	// After 30 s of waiting the search starts again: the host's own match is closed, so a new one
	// is created; a match open on another device is joined again.
	[Theory]
	[InlineData(false, "Creating new match...")]
	[InlineData(true, "Attempting to join match...")]
	public void WaitRunsOutAndTheSearchStartsAgain(bool openElsewhere, string searching)
	{
		if (openElsewhere)
			new GameObject("OtherDevice").AddComponent<NetworkMatch>().CreateMatch("", 2, true, "", "", "", 0, 0, (success, info, match) => { });
		Press();
		for (int search = 0; search < 2; search++)
		{
			if (search == 1)
			{
				Run(30);
				Assert.Equal("Waiting for one more player... (30)", NetworkText);
				Run(5);
			}
			Assert.Equal("Finding new match...", NetworkText);
			Step();
			Assert.Equal(searching, NetworkText);
			Step();
			Assert.Equal("Waiting for one more player... (0)", NetworkText);
		}
		Step();
		Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
		Assert.Equal(!openElsewhere, NetworkServer.AddExternalConnection(other));
		if (!openElsewhere)
			Assert.Equal("NetworkGrid", NextScene());
	}

	// The other device leaves within 3 s of a death: the menu stays, the round's end is dropped.
	[Fact]
	public void OtherDeviceLeavingMidMatchReturnsToTheMenu()
	{
		StartRound();
		otherAt = new Vector3(10, 0, 40);
		RunUntil(() => NetworkRoundController.networkRoundController.roundOver);
		NetworkServer.RemoveExternalConnection(other.connectionId);
		Assert.Equal("MainMenu", NextScene());
		Run(5);
		Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
		Assert.Equal("Disconnected from match", NetworkText);
		Press();
		Step();
		Assert.Equal("Creating new match...", NetworkText);
	}

	// The notice shows in the first main menu after an online match only; a single-player match
	// after it shows every cycle, the winner's particles and none of the online match's kills.
	[Fact]
	public void SinglePlayerResultsAfterAnOnlineMatchShowEveryCycle()
	{
		StartRound();
		OtherCrossesTrail();
		Assert.Equal("NetworkGrid", NextScene());
		NetworkServer.RemoveExternalConnection(other.connectionId);
		Assert.Equal("MainMenu", NextScene());
		Step();
		Assert.Equal("Disconnected from match", NetworkText);

		Scenes.Register();
		MySceneManager.mySceneManager.ToScene(MySceneManager.Scenes.Grid, false);
		Assert.Equal("Grid", NextScene());
		Run(0.1f);
		MatchController.matchController.roundWins[0] = 2;
		for (int i = 1; i < 4; i++)
			RoundController.roundController.FullUpdate(i);
		Assert.Equal("GridWin", NextScene());
		Step();
		Assert.Equal(4, UnityEngine.Object.FindObjectsOfType(typeof(PlayerColors)).Length);
		Assert.NotNull(GameObject.Find("WinParticles1"));
		RunUntil(() => GameObject.Find("Row7"));
		Assert.Equal("+0", GameObject.Find("Row2").GetComponentsInChildren<Text>()[0].text);

		MySceneManager.mySceneManager.ToScene(MySceneManager.Scenes.MainMenu, false);
		Assert.Equal("MainMenu", NextScene());
		Step();
		Assert.Equal("", NetworkText);
	}

	// The cycle banks toward the turn, also when the turn crosses north.
	[Theory]
	[InlineData(80f, 100f, 1)]
	[InlineData(350f, 10f, 1)]
	[InlineData(10f, 350f, -1)]
	public void CycleBanksTowardTheTurn(float from, float to, int side)
	{
		StartRound();
		Step();
		Transform rotator = GameObject.Find("CameraRotator").transform;
		Animator bank = Player(true).GetComponentsInChildren<Animator>()[0];
		rotator.localRotation = Quaternion.Euler(0, from, 0);
		Step();
		float before = bank.GetFloat("Blend");
		rotator.localRotation = Quaternion.Euler(0, to, 0);
		Step();
		Assert.Equal(side, Math.Sign(bank.GetFloat("Blend") - before));
	}
}
