/*
 * The scenes of a single-player match, as the engine's scene files would hold them: the objects
 * kept across scenes, Grid (the player's cycle, three computer cycles, walls, round audio, HUD,
 * pause canvas, match controller) and GridWin (results board, credits, level-up, player models).
 * Art is blank and sound clips are silent clips of a set length.
 */
using System;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using VRStandardAssets.Utils;

/// <summary>
/// Builds the scenes in code: each builder creates GameObjects and fills serialized fields through
/// Add and Engine.Set, and Register files Grid and GridWin under the names that
/// SceneManager.LoadScene receives.
/// </summary>
public static class Scenes
{
	// Body and trail layers of players 1 to 4; MoveComputer knows player 1's body as layer 13.
	public static readonly int[] bodyLayers = { 13, 8, 10, 15 };
	/// <summary>
	/// Each trail layer is its body layer plus one (13 and 14, 8 and 9, 10 and 11, 15 and 16);
	/// MakeCycle puts a cycle's trail parent on it, and each computer's MoveComputer is given both
	/// of its own layers.
	/// </summary>
	public static readonly int[] trailLayers = { 14, 9, 11, 16 };

	// Registers the scenes and the layer collision matrix: a cycle's own parts, disc and bomb
	// share its body layer and don't meet.
	public static void Register()
	{
		// The keys must equal the names passed to LoadScene: the "Grid" that Program loads and the
		// names of MySceneManager.Scenes, which ToScene turns into strings.
		Engine.scenes["Grid"] = Grid;
		Engine.scenes["GridWin"] = GridWin;
		// Only each body layer against itself is turned off; a body still meets other cycles'
		// bodies and every trail layer, its own included.
		foreach (int layer in bodyLayers)
			Physics.IgnoreLayerCollision(layer, layer);
	}

	#region Building blocks

	/// <summary>
	/// With active: false the object is built inactive, so components added to it wait for
	/// SetActive(true) before Awake runs; SetParent with false keeps the new object's default local
	/// transform under the parent.
	/// </summary>
	public static GameObject Make(string name, Transform parent = null, string tag = "Untagged", int layer = 0, bool active = true)
	{
		GameObject go = new GameObject(name);
		go.tag = tag;
		go.layer = layer;
		if (parent != null)
			go.transform.SetParent(parent, false);
		go.SetActive(active);
		return go;
	}

	public static GameObject Make(string name, Transform parent, Vector3 localPosition, string tag = "Untagged", int layer = 0)
	{
		GameObject go = Make(name, parent, tag, layer);
		go.transform.localPosition = localPosition;
		return go;
	}

	// Adds a component and sets its serialized fields, as loading a scene does.
	public static T Add<T>(GameObject go, params object[] fields) where T : Component
	{
		// On an active object AddComponent runs Awake and OnEnable at once, before the fields
		// below are set, which is why Kept builds its objects inactive.
		T component = go.AddComponent<T>();
		// Fields alternate name and value: Add<Slider>(go, "minValue", -80f, "maxValue", 0f) makes
		// two Engine.Set calls; an odd count reads past the array and throws, and a name that is
		// not a string fails the cast.
		for (int i = 0; i < fields.Length; i += 2)
			Engine.Set(component, (string)fields[i], fields[i + 1]);
		return component;
	}

	public static AudioSource Sound(string name, float seconds, Transform parent = null)
	{
		return Add<AudioSource>(Make(name, parent), "clip", Clip(name, seconds));
	}

	public static AudioClip Clip(string name, float seconds)
	{
		// One channel at 100 samples per second, so the clip holds seconds × 100 samples: 2.5 s
		// gives 250, and the int cast drops anything under a hundredth of a second.
		return AudioClip.Create(name, (int)(seconds * 100), 1, 100, false);
	}

	public static AudioClip[] Clips(string name, int count, float seconds)
	{
		AudioClip[] clips = new AudioClip[count];
		// Each clip's name gets its index: Clips("Annihilated", 6, 1.5f) makes Annihilated0 to
		// Annihilated5.
		for (int i = 0; i < count; i++)
			clips[i] = Clip(name + i, seconds);
		return clips;
	}

	public static Text Label(string name, Transform parent = null)
	{
		return Add<Text>(Make(name, parent));
	}

	// A blank part coloured from an atlas: a quad mesh whose UVs the atlas maps.
	public static TextureAtlas Atlas(GameObject go, GameColors.MeshType meshType)
	{
		go.AddComponent<MeshFilter>().sharedMesh = Quad();
		return Add<TextureAtlas>(go, "meshType", meshType);
	}

	public static Mesh Quad()
	{
		return new Mesh { uv = new[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 1), new Vector2(1, 1) } };
	}

	public static Material Material(string name)
	{
		return new Material { name = name };
	}

	#endregion

	// GameManager, GameColors, MySceneManager and MyNetworkManager.
	public static void Kept()
	{
		// GameManager gets no fields, but is still added while inactive, so its Awake runs at the
		// SetActive below.
		GameObject manager = Make("GameManager", null, active: false);
		manager.AddComponent<GameManager>();
		manager.SetActive(true);

		GameObject colors = Make("GameColors", null, active: false);
		Add<GameColors>(colors,
			"blackWhiteAtlas", new[] { Material("WhiteAtlas"), Material("BlackAtlas") },
			"trailAtlas", Material("TrailAtlas"),
			"annihilatedAudioClips", Clips("Annihilated", 6, 1.5f),
			"roundWinAudioClips", Clips("RoundWin", 6, 2f),
			"matchWinAudioClips", Clips("MatchWin", 8, 2.5f),
			"networkAudioClips", Clips("NetworkWin", 3, 2f));
		UnityEngine.Object.DontDestroyOnLoad(colors);
		colors.SetActive(true);

		GameObject sceneManager = Make("MySceneManager", null, active: false);
		// The fade image starts clear; ToScene ramps its alpha up to black and clears it again
		// after the load.
		Image fade = Add<Image>(Make("Fade", sceneManager.transform), "color", Color.clear);
		Add<MySceneManager>(sceneManager, "fadeImage", fade, "fadeTime", 0.5f);
		// Activating runs MySceneManager's Awake, which claims the static mySceneManager whose
		// acceptInput Program polls.
		sceneManager.SetActive(true);

		Make("MyNetworkManager").AddComponent<MyNetworkManager>();
	}

	#region Grid

	private sealed class Cycle
	{
		public GameObject root, lightCycle, body, trail, trailParent, disc, bomb, explosion, stars;
		public PlayerColors colors;
		public ActivateStars activateStars;
		public AudioSource sounds;
	}

	public static void Grid()
	{
		// MatchController's Start assigns the players that RoundController's Start colours before
		// the trails read their colour, so these two come first.
		Make("MatchController").AddComponent<MatchController>();
		RoundController round = Make("RoundController").AddComponent<RoundController>();

		GameObject template = Make("TrailCollider", null, "TrailCollider", 0, false);
		template.AddComponent<BoxCollider>();
		ObjectPool pool = Add<ObjectPool>(Make("ObjectPool"), "pooledObject", template, "pooledAmount", 300);

		// A 100 m square: along each axis a wall lies within reach of a computer's 100 m rays.
		foreach (string wall in new[] { "North", "South", "East", "West" })
		{
			bool northSouth = wall == "North" || wall == "South";
			float sign = wall == "North" || wall == "East" ? 1f : -1f;
			// Each wall sits 50 m from the centre and 1 m up; at 102 m long it runs 1 m past each
			// corner, so North covers x from -51 to 51 at z = 50.
			GameObject go = Make(wall, null, northSouth ? new Vector3(0, 1, 50 * sign) : new Vector3(50 * sign, 1, 0), "Wall");
			Add<BoxCollider>(go, "size", northSouth ? new Vector3(102, 2, 1) : new Vector3(1, 2, 102));
		}
		Add<ChangeWallColors>(Make("Ground"), "tronGround", Material("Ground"));

		// Win sounds of players 1 to 4, then the draw's.
		AudioSource[] annihilated = new AudioSource[4];
		// Index 4 holds the draw; only the draw gets its own clip here, the four win and
		// annihilated sources have none.
		AudioSource[] wins = new AudioSource[5];
		for (int i = 0; i < 4; i++)
		{
			annihilated[i] = Add<AudioSource>(Make("Annihilated" + (i + 1)));
			wins[i] = Add<AudioSource>(Make("Win" + (i + 1)));
		}
		wins[4] = Sound("Draw", 2f);

		GameObject hud = Make("HUD");
		Text[] powerupTexts = new Text[4];
		for (int i = 0; i < 4; i++)
			powerupTexts[i] = Label("Powerup" + i, hud.transform);
		GameObject score = Make("ScoreCanvas", null, active: false);
		Add<PlayerController>(Make("PlayerController"),
			"powerupsValues", powerupTexts, "scoreCanvasController", score,
			"text", Label("Score", score.transform), "scoreAudio", Sound("ScoreAudio", 0.5f));

		GameObject pauseCanvas = Make("PauseCanvas");
		Cycle[] cycles = new Cycle[4];
		// Each cycle starts 40 m out, heading in beside the centre, a quarter turn from the next.
		Vector3[] starts = { new Vector3(-10, 0, -40), new Vector3(-40, 0, 10), new Vector3(10, 0, 40), new Vector3(40, 0, -10) };
		for (int i = 0; i < 4; i++)
			cycles[i] = MakeCycle(i, starts[i], pool);

		// The player: the head turns the camera rotator, two levels above the camera.
		Cycle player = cycles[0];
		// Arguments build inside out: CameraRotator under the player's root, CameraHolder under
		// it, Camera last; Program finds the rotator by this name, so no other object may share
		// it.
		GameObject camera = Make("Camera", Make("CameraHolder", Make("CameraRotator", player.root.transform).transform).transform);
		// VRInput sits on the root named Player1, which is where Program looks it up to send its
		// swipe.
		VRInput input = player.root.AddComponent<VRInput>();
		MovePlayer move = Add<MovePlayer>(player.root, "pauseCanvas", pauseCanvas, "myCamera", camera.transform,
			"lightCycle", player.lightCycle.transform, "cycleBody", player.body.AddComponent<Animator>(),
			"engineAudio", player.sounds);
		// Only the player's disc gets movePlayer; each computer's disc is given its own root as
		// computerTransform below.
		Engine.Set(player.disc.GetComponent<MoveDisc>(), "movePlayer", move);
		PlayerCollision playerCollision = Add<PlayerCollision>(player.body,
			"player", player.root.transform, "lightCycle", player.lightCycle, "explosion", player.explosion);
		Powerups powerups = AddPowerups<Powerups>(player, "vrInput", input, "errorAudio", Sound("ErrorAudio", 0.3f),
			"movePlayer", move, "playerCollision", playerCollision);

		// Slots are by player, slot 0 being the player's; the loop fills slots 1 to 3 before
		// RoundController receives both arrays.
		GridPlayerComponent[] movers = { move, null, null, null };
		GridPlayerComponent[] collisions = { playerCollision, null, null, null };
		for (int i = 1; i < 4; i++)
		{
			Cycle computer = cycles[i];
			// Player 1 keeps the identity rotation, facing +z from (-10, 0, -40); computer i turns
			// 90·i degrees, so player 2 at (-40, 0, 10) faces +x, player 3 at (10, 0, 40) faces -z
			// and player 4 at (40, 0, -10) faces -x, each passing 10 m from the centre.
			computer.root.transform.rotation = Quaternion.Euler(0, 90 * i, 0);
			Engine.Set(computer.disc.GetComponent<MoveDisc>(), "computerTransform", computer.root.transform);
			collisions[i] = Add<ComputerCollision>(computer.body,
				"player", computer.root.transform, "trailColliderParent", computer.trailParent.transform, "explosion", computer.explosion);
			// The rays start half a metre up and 1.5 m ahead of the root, and playerLayer and
			// trailLayer are the computer's own body and trail layers.
			movers[i] = AddPowerups<MoveComputer>(computer,
				"rayTransform", Make("Rays", computer.root.transform, new Vector3(0, 0.5f, 1.5f)).transform,
				"computerCollision", collisions[i], "player1Collision", playerCollision,
				"playerLayer", bodyLayers[i], "trailLayer", trailLayers[i]);
		}

		GameObject closeButton = Make("Close", pauseCanvas.transform);
		closeButton.AddComponent<VRInteractiveItem>();
		Add<CloseDialogBox>(closeButton, "dialogBox", pauseCanvas);
		Add<PauseCanvasController>(pauseCanvas, "hudCanvas", hud, "stars", player.stars,
			"defaultSnapshot", new AudioMixerSnapshot { name = "Default" }, "fadedSnapshot", new AudioMixerSnapshot { name = "Faded" },
			"casualTitle", Label("Casual", pauseCanvas.transform), "intenseTitle", Label("Intense", pauseCanvas.transform),
			"bold", new Font { name = "Bold" }, "black", new Font { name = "Black" }, "masterMixer", new AudioMixer { name = "Master" },
			"musicSlider", Add<Slider>(Make("Music", pauseCanvas.transform), "minValue", -80f, "maxValue", 0f),
			"sfxSlider", Add<Slider>(Make("SFX", pauseCanvas.transform), "minValue", -80f, "maxValue", 0f));

		// RoundController was added first, so its Awake has already run; the fields set from here
		// on are in place for its later methods.
		Engine.Set(round, "powerups", powerups);
		Engine.Set(round, "hudCanvas", hud);
		Engine.Set(round, "gridOnline", Sound("GridOnline", 3f));
		Engine.Set(round, "gridMusic", Sound("GridMusic", 120f));
		// ConvertAll keeps player order, so index i of every array set here refers to player i +
		// 1.
		Engine.Set(round, "playerColors", Array.ConvertAll(cycles, c => c.colors));
		Engine.Set(round, "movePlayers", movers);
		Engine.Set(round, "playerCollision", collisions);
		Engine.Set(round, "activateStars", Array.ConvertAll(cycles, c => c.activateStars));
		Engine.Set(round, "annihilatedAudioClips", annihilated);
		Engine.Set(round, "winAudioClips", wins);
		for (int i = 0; i < 4; i++)
		{
			Engine.Set(cycles[i].colors, "annihilatedAudio", annihilated[i]);
			Engine.Set(cycles[i].colors, "winAudio", wins[i]);
		}
	}

	// The parts every cycle has: body, back collider, trail, disc, bomb, explosion, stars, colours.
	private static Cycle MakeCycle(int index, Vector3 start, ObjectPool pool)
	{
		string tag = "Player" + (index + 1);
		int layer = bodyLayers[index];
		Cycle cycle = new Cycle();
		cycle.root = Make(tag, null, start, tag);
		cycle.lightCycle = Make("LightCycle", cycle.root.transform, Vector3.zero, tag);
		// The body collider spans z from -1 to 1 around its centre; the back collider below,
		// centred at -1.3 with depth 0.4, covers -1.5 to -1.1, both on the body layer.
		cycle.body = Make("CycleBody", cycle.lightCycle.transform, new Vector3(0, 0.5f, 0), tag, layer);
		Add<BoxCollider>(cycle.body, "size", new Vector3(0.6f, 1f, 2f));
		Add<BoxCollider>(Make("BackCollider", cycle.lightCycle.transform, new Vector3(0, 0.5f, -1.3f), tag, layer), "size", new Vector3(0.6f, 1f, 0.4f));

		cycle.trail = Make("Trail", cycle.lightCycle.transform, new Vector3(0, 0, -1.8f), tag);
		TextureAtlas trailAtlas = Atlas(cycle.trail, GameColors.MeshType.Trail);
		// The trail parent, named for example Player1Trail, has no parent, so it stays put while
		// the cycle moves.
		cycle.trailParent = Make(tag + "Trail", null, tag, trailLayers[index]);
		Add<TronTrail>(cycle.trail, "trailColliderObjectPool", pool, "trailColliderParent", cycle.trailParent.transform);

		// The disc and bomb are root objects on the body layer, so Register's rule keeps them from
		// touching their own cycle.
		cycle.disc = Make("Disc", null, tag, layer);
		Add<BoxCollider>(cycle.disc, "size", new Vector3(0.6f, 0.2f, 0.6f));
		// The throw point is 1.5 m right, 0.5 m up and 1 m ahead of the light cycle.
		Add<MoveDisc>(cycle.disc, "discThrowRight", Make("DiscThrowRight", cycle.lightCycle.transform, new Vector3(1.5f, 0.5f, 1f)).transform,
			"sparks", Make("Sparks", cycle.disc.transform).AddComponent<ParticleSystem>());

		cycle.bomb = Make("Bomb", null, tag, layer, false);
		cycle.bomb.AddComponent<BoxCollider>();
		cycle.bomb.AddComponent<MeshRenderer>();
		cycle.bomb.AddComponent<BombController>();

		cycle.explosion = Make("Explosion", null, active: false);
		cycle.explosion.AddComponent<Deactivate>();

		cycle.stars = Make("Stars", cycle.root.transform);
		cycle.activateStars = Add<ActivateStars>(cycle.stars,
			"star1", Make("Star1", cycle.stars.transform, active: false),
			"star2", Make("Star2", cycle.stars.transform, active: false),
			"star3", Make("Star3", cycle.stars.transform, active: false));

		cycle.sounds = Sound(tag + "Sounds", 1f, cycle.root.transform);
		TextureAtlas bodyAtlas = Atlas(cycle.body, GameColors.MeshType.Cycle);
		TextureAtlas discAtlas = Atlas(cycle.disc, GameColors.MeshType.Disc);
		// Player 1 gets Player1Colors, which the cycle's PlayerColors field can hold, so it
		// derives from PlayerColors; the others get PlayerColors itself.
		if (index == 0)
			cycle.colors = Add<Player1Colors>(cycle.root, "cycleBody", bodyAtlas, "discBody", discAtlas, "trail", trailAtlas);
		else
			cycle.colors = Add<PlayerColors>(cycle.root, "cycleBody", bodyAtlas, "discBody", discAtlas, "trail", trailAtlas);
		return cycle;
	}

	// The power-up parts that the player's Powerups and a computer's MoveComputer share.
	private static T AddPowerups<T>(Cycle cycle, params object[] fields) where T : Component
	{
		// The caller's fields are set first, then the shared parts; the component is added to the
		// active root, so its Awake comes before all of them.
		T component = Add<T>(cycle.root, fields);
		Transform root = cycle.root.transform;
		foreach (string part in new[] { "boost", "shield" })
		{
			Engine.Set(component, part + "Particles", Make(part, root, active: false).AddComponent<ParticleSystem>());
			Engine.Set(component, part + "Audio", Sound(part + "Audio", 1f, root));
		}
		Engine.Set(component, "discAudio", Sound("DiscAudio", 0.5f, root));
		Engine.Set(component, "bombAudio", Sound("BombAudio", 0.5f, root));
		Engine.Set(component, "cycleBody", cycle.body.GetComponent<MeshRenderer>());
		Engine.Set(component, "trail", cycle.trail.GetComponent<MeshRenderer>());
		Engine.Set(component, "disc", cycle.disc);
		Engine.Set(component, "bomb", cycle.bomb);
		return component;
	}

	#endregion

	#region GridWin

	public static void GridWin()
	{
		AudioSource music1 = Sound("Music1", 60f);
		AudioSource music2 = Sound("Music2", 60f);
		music2.enabled = false;

		GameObject levelUp = Make("LevelUpCanvas", null, active: false);
		Text levelText = Label("Level", levelUp.transform);
		Text bonusText = Label("Bonus", levelUp.transform);
		levelText.gameObject.SetActive(false);
		bonusText.gameObject.SetActive(false);
		Add<LevelUpCanvasController>(levelUp, "levelText", levelText, "bonusText", bonusText, "boom", Sound("LevelUpBoom", 0.5f));

		GameObject results = Make("ResultsCanvas", null, active: false);
		Text[] rows = new Text[8];
		// Rows Row0 to Row7 start inactive, each with a Text child named Value; GameObject.Find
		// sees only active objects, so Program finds Row7 only once the board has shown that row,
		// and reads each row's first Text.
		for (int i = 0; i < rows.Length; i++)
			rows[i] = Label("Value", Make("Row" + i, results.transform, active: false).transform);
		GameObject refill = Make("RefillButton", null, active: false);
		refill.AddComponent<VRInteractiveItem>();
		Add<VRInteractiveButton>(refill, "button", 6);
		// The main menu button starts inactive; Program takes its appearance, with acceptInput
		// true, as the end of the results.
		GridWinCanvasController board = Add<GridWinCanvasController>(results,
			"boom", Sound("Boom", 0.5f), "levelUpCanvas", levelUp, "mainMenu", Make("MainMenuButton", null, active: false),
			"refillPowerups", refill, "errorAudio", Sound("ErrorAudio", 0.3f), "notEnoughCredits", Sound("NotEnoughCredits", 1f),
			"gridCanvasText", rows);

		GameObject credits = Make("CreditsCanvas", null, active: false);
		CreditsCanvasController creditsCanvas = Add<CreditsCanvasController>(credits,
			"levelText", Label("Level", credits.transform), "expSlider", Add<Slider>(Make("Experience", credits.transform)),
			"movementSpeedDescription", Label("MovementSpeed", credits.transform), "matchBonusDescription", Label("MatchBonus", credits.transform),
			"creditsText", Label("Credits", credits.transform), "coinAudio", Sound("Coins", 1f));

		PlayerColors[] models = new PlayerColors[4];
		GameObject[] particles = new GameObject[4];
		for (int i = 0; i < 4; i++)
		{
			GameObject model = Make("Model" + (i + 1));
			models[i] = Add<PlayerColors>(model, "cycleBody", Atlas(Make("CycleBody", model.transform), GameColors.MeshType.Cycle));
			particles[i] = Make("WinParticles" + (i + 1), model.transform, active: false);
		}

		// The scene controller is added last, once every part it receives exists.
		Add<GridWinSceneController>(Make("GridWinSceneController"),
			"trumpets", Sound("Trumpets", 2f), "matchWinsAudio", Add<AudioSource>(Make("MatchWins")),
			"matchResults", Sound("MatchResults", 2f), "music1", music1, "music2", music2,
			"gridWinCanvasController", board, "creditCanvas", creditsCanvas, "playerColors", models, "winParticles", particles);
	}

	#endregion
}
