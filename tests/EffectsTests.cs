/*
 * Builds cosmetic objects with Scenes helpers in the kept scene and checks their effects. These
 * are colour and atlas-cell assignment by PlayerColors and Player1Colors, a render queue override
 * and a group of small effects. xUnit makes a new instance for each test, so the constructor's
 * Scenes.Kept call and first frame run before every test.
 */
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Utils;
using Xunit;

public class EffectsTests : EngineTest
{
	public EffectsTests()
	{
		Scenes.Kept();
		Engine.Frame();
	}

	private static Vector2[] Uv(TextureAtlas atlas)
	{
		return atlas.GetComponent<MeshFilter>().mesh.uv;
	}

	// Each emission colour has its own cell of the atlas; the disc's cells lie in its right half.
	[Theory]
	[InlineData(0, 0, 0f, 2f / 3)]
	[InlineData(1, 1, 0.25f, 2f / 3)]
	[InlineData(0, 2, 0f, 1f / 3)]
	[InlineData(1, 3, 0.25f, 1f / 3)]
	[InlineData(0, 4, 0f, 0f)]
	[InlineData(1, 5, 0.25f, 0f)]
	public void CycleTakesItsAtlasMaterialCellAndSounds(int body, int emission, float x, float y)
	{
		// In these rows x is 0.25 times body and y drops a third for each pair of emission values;
		// uv[3] is the cell's far corner, 0.25 across and 1/3 up. For body 1 and emission 3: cycle
		// uv[0] is (0.25, 1/3), uv[3] is (0.5, 2/3) and disc uv[0] is (0.75, 1/3).
		GameColors colors = GameColors.gameColors;
		GameObject cycle = Scenes.Make("Cycle");
		TextureAtlas cycleBody = Scenes.Atlas(Scenes.Make("CycleBody", cycle.transform), GameColors.MeshType.Cycle);
		TextureAtlas disc = Scenes.Atlas(Scenes.Make("Disc", cycle.transform), GameColors.MeshType.Disc);
		TextureAtlas trail = Scenes.Atlas(Scenes.Make("Trail", cycle.transform), GameColors.MeshType.Trail);
		AudioSource annihilated = cycle.AddComponent<AudioSource>();
		AudioSource win = cycle.AddComponent<AudioSource>();
		PlayerColors playerColors = Scenes.Add<PlayerColors>(cycle, "cycleBody", cycleBody, "discBody", disc, "trail", trail,
			"annihilatedAudio", annihilated, "winAudio", win);

		playerColors.thisPlayer = new GameManager.Player((GameColors.BodyColor)body, (GameColors.EmissionColor)emission);
		playerColors.SetColors();

		Assert.Same(colors.blackWhiteAtlas[body], cycleBody.GetComponent<MeshRenderer>().material);
		Assert.Same(colors.blackWhiteAtlas[body], disc.GetComponent<MeshRenderer>().material);
		Assert.Same(colors.trailAtlas, trail.GetComponent<MeshRenderer>().material);
		Assert.Equal(new Vector2(x, y), Uv(cycleBody)[0]);
		Assert.Equal(new Vector2(x + 0.25f, y + 1f / 3), Uv(cycleBody)[3]);
		Assert.Equal(new Vector2(x + 0.5f, y), Uv(disc)[0]);
		Assert.Same(colors.annihilatedAudioClips[emission], annihilated.clip);
		Assert.Same(colors.roundWinAudioClips[emission], win.clip);
	}

	[Fact]
	public void PlayerOnesCycleTakesTheSavedColoursAndARendererItsQueue()
	{
		// The cycle is activated only after its components are in place. The saved Black and Red
		// player gives blackWhiteAtlas[1] and cell (0.25, 0), and Glow's renderer takes queue
		// 3100.
		GameManager.gameManager.player1 = new GameManager.Player(GameColors.BodyColor.Black, GameColors.EmissionColor.Red);
		GameObject cycle = Scenes.Make("Cycle", null, active: false);
		TextureAtlas body = Scenes.Atlas(Scenes.Make("CycleBody", cycle.transform), GameColors.MeshType.Cycle);
		Scenes.Add<Player1Colors>(cycle, "cycleBody", body);
		Scenes.Add<SetRenderQueue>(Scenes.Make("Glow", cycle.transform), "renderQueue", 3100);
		cycle.SetActive(true);

		Engine.Frame();

		Assert.Same(GameColors.gameColors.blackWhiteAtlas[1], body.GetComponent<MeshRenderer>().material);
		Assert.Equal(new Vector2(0.25f, 0f), Uv(body)[0]);
		Assert.Equal(3100, GameObject.Find("Glow").GetComponent<Renderer>().material.renderQueue);
	}

	[Fact]
	public void GroundCyclesColoursExplosionEndsMenuTrailGrowsFpsShowsAndTrackingRecentres()
	{
		Material ground = new Material();
		Build<ChangeWallColors>("Ground", ("tronGround", ground));
		GameObject explosion = Scenes.Make("Explosion");
		explosion.AddComponent<Deactivate>();
		GameObject menuTrail = Scenes.Make("MenuTrail");
		Scenes.Atlas(menuTrail, GameColors.MeshType.Trail);
		menuTrail.AddComponent<TronTrailNoCollider>();
		Text fps = Scenes.Label("Fps");
		fps.gameObject.AddComponent<VRFPSCounter>();
		Scenes.Make("Tracking").AddComponent<VRTrackingReset>();

		Engine.Frame();
		Color start = ground.GetColor("_Color");
		// Sixty frames move the menu trail 12 m in 0.2 m steps. This must change the ground
		// colour, give at least 6 × 8 triangle indices and show 60 fps.
		for (int frame = 0; frame < 60; frame++)
		{
			menuTrail.transform.position += Vector3.forward * 0.2f;
			Engine.Frame();
		}

		Assert.NotEqual(start, ground.GetColor("_Color"));
		Assert.True(menuTrail.GetComponent<MeshFilter>().mesh.triangles.Length >= 6 * 8);
		Assert.Equal("60 fps", fps.text);
		// Pressing F hides the counter; the explosion is still active here and must deactivate
		// within the next 1.1 s.
		Engine.keys.Add(KeyCode.F);
		Engine.Frame();
		Assert.False(fps.enabled);
		Assert.True(explosion.activeSelf);
		Engine.Run(1.1f);
		Assert.False(explosion.activeSelf);

		// Pausing must recentre tracking, returning the head rotation to identity.
		Engine.headRotation = Quaternion.Euler(0, 45, 0);
		Engine.Pause(true);
		Assert.Equal(Quaternion.identity, Engine.headRotation);
	}
}
