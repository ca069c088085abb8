/*
 * Starts a round with StartRound and checks steering, powerup swipes and computer driving. Input
 * goes in through the CameraRotator's local rotation, which sets player 1's heading, and through
 * VRInput swipes on Player1. The tests use LEFT for boost, DOWN for shield, UP for disc and RIGHT
 * for bomb, indexed 0 to 3 in that order in GameManager.powerups and powerupUpgrades. Upgrades
 * hands back the GameManager's own array, so a test sets levels by writing into it.
 */
using UnityEngine;
using VRStandardAssets.Utils;
using Xunit;

public class CycleTests : GridTest
{
	private static Transform Rotator
	{
		get { return GameObject.Find("CameraRotator").transform; }
	}

	private static void Swipe(VRInput.SwipeDirection direction)
	{
		Get<VRInput>("Player1").Swipe(direction);
	}

	private static int[] Upgrades(int powerup)
	{
		return GameManager.gameManager.powerupUpgrades[powerup].intArray;
	}

	/// <summary>
	/// Yaw 90 heads player 1 east, so over one second z must not drift and the x gain gives the
	/// level speed; pitching the rotator down 30° must add more than 1.5 m over the next second.
	/// One frame after the turn, the body's Blend must be above 0, the engine pitch lower and
	/// LightCycle at yaw 90.
	/// </summary>
	[Fact]
	public void CycleGoesWhereTheHeadLooksFasterLookingDownAndLaysItsTrail()
	{
		StartRound();
		Transform player = GameObject.Find("Player1").transform;
		Animator body = Part("Player1", "CycleBody").GetComponent<Animator>();
		AudioSource engine = Get<AudioSource>("Player1Sounds");

		float pitch = engine.pitch;
		Rotator.localRotation = Quaternion.Euler(0, 90, 0);
		Engine.Frame();
		Assert.True(body.GetFloat("Blend") > 0);
		Assert.True(engine.pitch < pitch);
		Assert.Equal(90f, Part("Player1", "LightCycle").transform.eulerAngles.y, 1);

		Vector3 start = player.position;
		Engine.Run(1f);
		float level = player.position.x - start.x;
		Assert.Equal(0f, player.position.z - start.z, 2);
		Rotator.localRotation = Quaternion.Euler(30, 90, 0);
		start = player.position;
		Engine.Run(1f);
		Assert.True(player.position.x - start.x > level + 1.5f);

		// All trail colliders must be active on layer 14, and half a second more must add
		// triangles to the trail mesh.
		Transform colliders = GameObject.Find("Player1Trail").transform;
		Assert.True(colliders.childCount > 10);
		for (int i = 0; i < colliders.childCount; i++)
		{
			Assert.Equal(14, colliders.GetChild(i).gameObject.layer);
			Assert.True(colliders.GetChild(i).gameObject.activeSelf);
		}
		int triangles = Part("Player1", "Trail").GetComponent<MeshFilter>().mesh.triangles.Length;
		Engine.Run(0.5f);
		Assert.True(Part("Player1", "Trail").GetComponent<MeshFilter>().mesh.triangles.Length > triangles);
	}

	/// <summary>
	/// Four swipes before a frame use every powerup: boost takes baseSpeed to 18 against the 12 it
	/// returns to, the body turns invincible, the disc shows and the bomb grows to scale 3. Each
	/// stock falls to 4 and each use counts once; within 1.1 s more, boost, shield and bomb are all
	/// gone.
	/// </summary>
	[Fact]
	public void SwipesUseBoostShieldDiscAndBomb()
	{
		StartRound();
		MovePlayer move = Get<MovePlayer>("Player1");
		PlayerCollision collision = Part("Player1", "CycleBody").GetComponent<PlayerCollision>();

		Swipe(VRInput.SwipeDirection.LEFT);
		Swipe(VRInput.SwipeDirection.DOWN);
		Swipe(VRInput.SwipeDirection.UP);
		Swipe(VRInput.SwipeDirection.RIGHT);
		Engine.Frame();
		Engine.Frame();

		Assert.Equal(18f, move.baseSpeed, 3);
		Assert.True(collision.isInvincible);
		Assert.True(GameObject.Find("Disc").activeSelf);
		Assert.Equal(new Vector3(3, 3, 3), GameObject.Find("Bomb").transform.localScale);
		Assert.Equal(new[] { 4, 4, 4, 4 }, GameManager.gameManager.powerups);
		Assert.Equal(new[] { 1, 1, 1, 1 }, MatchController.matchController.powerupsUsed);
		Assert.Equal(1, GameManager.gameManager.playerStats.powerupBomb);

		Engine.Run(1.1f);
		Assert.Equal(12f, move.baseSpeed, 3);
		Assert.False(collision.isInvincible);
		Assert.Null(GameObject.Find("Bomb"));
	}

	// Duration, then invisibility: bike hidden from level 2, trail too at level 3.
	[Theory]
	[InlineData(1, 1f)]
	[InlineData(2, 1.5f)]
	[InlineData(3, 2f)]
	public void ShieldLastsAndHidesByItsUpgrades(int level, float seconds)
	{
		// Level 2 runs 1.4 s while invincible, with the body hidden and the trail shown; at 1.6 s
		// the shield is over. Each level thus adds half a second to a one-second shield.
		Upgrades(1)[0] = level;
		Upgrades(1)[1] = level;
		StartRound();
		PlayerCollision collision = Part("Player1", "CycleBody").GetComponent<PlayerCollision>();

		Swipe(VRInput.SwipeDirection.DOWN);
		Engine.Run(seconds - 0.1f);
		Assert.True(collision.isInvincible);
		Assert.Equal(level < 2, Part("Player1", "CycleBody").GetComponent<MeshRenderer>().enabled);
		Assert.Equal(level < 3, Part("Player1", "Trail").GetComponent<MeshRenderer>().enabled);
		Engine.Run(0.2f);
		Assert.False(collision.isInvincible);
		Assert.True(Part("Player1", "Trail").GetComponent<MeshRenderer>().enabled);
	}

	/// <summary>
	/// Trace: the first LEFT spends boost stock 5 to 4 and the immediate second only plays
	/// ErrorAudio; after 3.1 s LEFT spends 4 to 3; after another 3.1 s LEFT fails, its two uses per
	/// round (Upgrades(0)[2]) spent, and RIGHT fails on bomb stock 0. With acceptInput off, DOWN
	/// neither errs nor spends.
	/// </summary>
	[Fact]
	public void PowerupsAreLimitedByUsesPerRoundCooldownAndStock()
	{
		Upgrades(0)[2] = 2;
		GameManager.gameManager.powerups[3] = 0;
		StartRound();
		// East, then north-west: clear of the walls and the other cycles' trails.
		Rotator.localRotation = Quaternion.Euler(0, 90, 0);
		AudioSource error = Get<AudioSource>("ErrorAudio");

		Swipe(VRInput.SwipeDirection.LEFT);
		Swipe(VRInput.SwipeDirection.LEFT);
		Assert.True(error.isPlaying);
		Assert.Equal(4, GameManager.gameManager.powerups[0]);

		Engine.Run(3.1f);
		Rotator.localRotation = Quaternion.Euler(0, -30, 0);
		// Stopping the error first lets isPlaying show whether this swipe raised one.
		error.Stop();
		Swipe(VRInput.SwipeDirection.LEFT);
		Assert.False(error.isPlaying);
		Assert.Equal(3, GameManager.gameManager.powerups[0]);

		Engine.Run(3.1f);
		Swipe(VRInput.SwipeDirection.LEFT);
		Swipe(VRInput.SwipeDirection.RIGHT);
		Assert.True(error.isPlaying);
		Assert.Equal(3, GameManager.gameManager.powerups[0]);
		Assert.Equal(0, GameManager.gameManager.powerups[3]);

		MySceneManager.mySceneManager.acceptInput = false;
		error.Stop();
		Swipe(VRInput.SwipeDirection.DOWN);
		Assert.False(error.isPlaying);
		Assert.Equal(5, GameManager.gameManager.powerups[1]);
	}

	/// <summary>
	/// At level 2 (every array {2, 2, 1}), boost gives 24 against the default 18 and the bomb
	/// reaches scale 4 against 3.
	/// </summary>
	[Fact]
	public void UpgradesScaleBoostBombAndDisc()
	{
		foreach (IntArray upgrades in GameManager.gameManager.powerupUpgrades)
			upgrades.intArray = new[] { 2, 2, 1 };
		StartRound();
		MovePlayer move = Get<MovePlayer>("Player1");

		Swipe(VRInput.SwipeDirection.LEFT);
		Swipe(VRInput.SwipeDirection.RIGHT);
		Swipe(VRInput.SwipeDirection.UP);
		Engine.Frame();
		Engine.Frame();
		Assert.Equal(24f, move.baseSpeed, 3);
		Assert.Equal(new Vector3(4, 4, 4), GameObject.Find("Bomb").transform.localScale);

		// A level 2 disc passes two trails and stops at the third.
		GameObject disc = GameObject.Find("Disc");
		Transform trails = GameObject.Find("Player2Trail").transform;
		// Colliders sit 2, 12 and 22 m ahead on the disc's path; sparks are off at 0.5 s and on by
		// 0.8 s, when the disc meets the third.
		for (int i = 0; i < 3; i++)
			Obstacle("TrailCollider", "TrailCollider", disc.transform.position + disc.GetComponent<MoveDisc>().direction * (2 + 10 * i), trails);
		Engine.Run(0.5f);
		ParticleSystem sparks = (ParticleSystem)Field(disc.GetComponent<MoveDisc>(), "sparks");
		Assert.False(sparks.isPlaying);
		Engine.Run(0.3f);
		Assert.True(sparks.isPlaying);

		Engine.Run(1.2f);
		Assert.Equal(12f, move.baseSpeed, 3);
		Assert.Null(GameObject.Find("Bomb"));
	}

	/// <summary>
	/// The first disc hits a trail 2 m ahead and is gone within 0.5 s. Thrown north about 3.1 s
	/// later, the next one must still fly after 2.5 s, so the early hit must not cut its time
	/// short.
	/// </summary>
	[Fact]
	public void DiscThrownAgainAfterAnEarlyHitFliesItsFullTime()
	{
		Upgrades(2)[2] = 2;
		StartRound();
		// The computers leave; player 1 heads east, then north, clear of the walls.
		for (int player = 2; player <= 4; player++)
			GameObject.Find("Player" + player).SetActive(false);
		Rotator.localRotation = Quaternion.Euler(0, 90, 0);
		Swipe(VRInput.SwipeDirection.UP);
		Engine.Frame();
		GameObject disc = GameObject.Find("Disc");
		GameObject trail = Obstacle("TrailCollider", "TrailCollider", disc.transform.position + disc.GetComponent<MoveDisc>().direction * 2);
		Engine.Run(0.5f);
		Assert.False(disc.activeSelf);
		Object.Destroy(trail);

		Engine.Run(2.6f);
		Rotator.localRotation = Quaternion.identity;
		Engine.Frame();
		Swipe(VRInput.SwipeDirection.UP);
		Engine.Run(2.5f);
		Assert.True(disc.activeSelf);
	}

	[Fact]
	public void ComputerWithOpenSpaceAheadKeepsGoing()
	{
		StartRound();
		// From a corner, across the grid: nothing ahead within the rays' 100 m.
		Transform computer = GameObject.Find("Player2").transform;
		computer.position = new Vector3(-44, 0, -44);
		computer.rotation = Quaternion.LookRotation(new Vector3(1, 0, 1));
		Engine.Frame();
		Assert.False(((ComputerCollision)Field(Get<MoveComputer>("Player2"), "computerCollision")).isInvincible);
		Assert.Equal(45f, computer.eulerAngles.y, 3);
	}

	[Fact]
	public void ComputerTurnsAwayFromAWall()
	{
		StartRound();
		Transform computer = GameObject.Find("Player2").transform;
		// From (38, 0, -30), within a second its heading must swing more than 30° from +x, and
		// Player2 must still be found.
		computer.position = new Vector3(38, 0, -30);
		Engine.Run(1f);
		Assert.True(Vector3.Angle(computer.forward, Vector3.right) > 30f);
		Assert.NotNull(GameObject.Find("Player2"));
	}

	[Fact]
	public void ComputerSeesThePlayerAgainWhenItsInvisibleShieldEnds()
	{
		StartRound();
		// Player 4 faces player 1, invisible behind a level 3 shield; a wall further on keeps
		// player 4 from turning.
		Upgrades(1)[1] = 3;
		Transform other = GameObject.Find("Player4").transform;
		Vector3 at = GameObject.Find("Player1").transform.position;
		Vector3 toPlayer = (at - other.position).normalized;
		other.position = at - toPlayer * 15;
		other.rotation = Quaternion.LookRotation(toPlayer);
		Obstacle("Barrier", "Wall", at + toPlayer * 25 + Vector3.up);
		PlayerCollision player = Part("Player1", "CycleBody").GetComponent<PlayerCollision>();
		player.isInvincible = true;
		GameObject disc = (GameObject)Field(Get<MoveComputer>("Player4"), "disc");
		// While player 1 is invisible and invincible, player 4 throws no disc; one frame after
		// invincibility ends, the disc is out.
		Engine.Frame();
		Assert.False(disc.activeSelf);
		player.isInvincible = false;
		Engine.Frame();
		Assert.True(disc.activeSelf);
	}
}
