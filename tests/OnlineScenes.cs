/*
 * The scenes and prefabs of an online match, as the engine's scene files would hold them: the
 * objects kept across scenes (MyNetworkManager with its prefabs), MainMenu, NetworkGrid (empty:
 * the host spawns everything) and a minimal GridWin. Prefabs wait under an inactive holder, as
 * assets stay out of a scene. Art is blank; clips are silent with a set length.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Utils;
using static GameColors;
using static Scenes;

/// <summary>
/// Register and Kept together set up what an online match needs. Kept must run before Player or
/// Prefab are used, because it creates the holder they parent under.
/// </summary>
public static class OnlineScenes
{
	/// <summary>
	/// The inactive holder that every prefab hangs under. Kept assigns it.
	/// </summary>
	private static Transform prefabs;

	public static void Register()
	{
		Engine.scenes["MainMenu"] = MainMenu;
		// NetworkGrid loads empty, because the host spawns its contents.
		Engine.scenes["NetworkGrid"] = () => { };
		Engine.scenes["GridWin"] = GridWin;
	}

	private static GameObject At(GameObject go, float x, float y, float z)
	{
		// Sets the local position and returns the same object, so a call can be nested inside a
		// Make.
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	private static GameObject Prefab<T>(string name, string tag = "Untagged") where T : Component
	{
		// The prefab is made under the holder with the given tag, and the component is added after
		// it.
		GameObject go = Make(name, prefabs, tag);
		go.AddComponent<T>();
		return go;
	}

	// GameManager with GameColors, MySceneManager and MyNetworkManager, as the first scene holds them.
	public static void Kept()
	{
		// The holder is inactive and kept across scene loads, so prefabs neither run nor get
		// unloaded.
		prefabs = Make("Prefabs", null, active: false).transform;
		Object.DontDestroyOnLoad(prefabs);

		GameObject manager = Make("GameManager", null, active: false);
		manager.AddComponent<GameManager>();
		// The fields are given as name and value pairs. Match-win clips are eight clips of two
		// seconds each; the other clip sets last one second each.
		Add<GameColors>(manager, "blackWhiteAtlas", new[] { new Material(), new Material() }, "trailAtlas", new Material(),
			"annihilatedAudioClips", Clips("Clip", 6, 1f), "roundWinAudioClips", Clips("Clip", 6, 1f), "matchWinAudioClips", Clips("Clip", 8, 2f), "networkAudioClips", Clips("Clip", 3, 1f));
		// Activated only after GameColors is attached, so both components wake together.
		manager.SetActive(true);

		GameObject scenes = Make("MySceneManager", null, active: false);
		Add<MySceneManager>(scenes, "fadeImage", Make("Fade", scenes.transform).AddComponent<Image>());
		scenes.SetActive(true);

		GameObject audio = Make("NetworkAudio", prefabs);
		foreach (string name in new[] { "GridOnline", "GridMusic", "WinAudio", "ErrorAudio" })
			Sound(name, 3f, audio.transform);
		// The trail collider template stays inactive, and the pool is set to 50 of it.
		GameObject trailCollider = Prefab<BoxCollider>("TrailCollider", "TrailCollider");
		trailCollider.SetActive(false);
		GameObject pool = Make("ObjectPool", prefabs);
		Add<ObjectPool>(pool, "pooledObject", trailCollider, "pooledAmount", 50);

		// A 60 m square arena.
		GameObject environment = Make("NetworkGridEnvironment", prefabs);
		Make("ServerTrailColliders", environment.transform);
		Make("ClientTrailColliders", environment.transform);
		for (int i = 0; i < 4; i++)
		{
			GameObject wall = Make("Wall" + i, environment.transform, "Wall");
			// Wall i is turned 90·i degrees and pushed 30 m out along its own forward direction at
			// height 1. So wall 0 sits at z=30, wall 1 at x=30, wall 2 at z=-30 and wall 3 at
			// x=-30. A length of 62 covers the 60 m side with overlap at the corners.
			wall.transform.localRotation = Quaternion.Euler(0, 90 * i, 0);
			wall.transform.localPosition = wall.transform.localRotation * new Vector3(0, 1, 30);
			Add<BoxCollider>(wall, "size", new Vector3(62, 2, 1));
		}

		// The manager stays inactive until every prefab field is set, and wakes only after that.
		GameObject network = Make("MyNetworkManager", null, active: false);
		Add<MyNetworkManager>(network, "matchController", Prefab<MatchController>("MatchController"),
			"networkMatchController", Prefab<NetworkMatchController>("NetworkMatchController"),
			"networkRoundController", Prefab<NetworkRoundController>("NetworkRoundController"),
			"networkAudio", audio, "networkObjectPool", pool, "networkGridEnvironment", environment, "playerPrefab", Player());
		network.SetActive(true);
	}

	// The player's cycle, spawned 20 m south of the centre, facing north (the other device moves its own).
	private static GameObject Player()
	{
		GameObject root = Make("NetworkPlayer", prefabs);
		NetworkPlayerController controller = root.AddComponent<NetworkPlayerController>();
		// The camera rig starts inactive.
		GameObject rotator = Make("CameraRotator", root.transform, active: false);
		Transform camera = Make("Camera", Make("CameraHolder", rotator.transform).transform).transform;
		GameObject lightCycle = Make("LightCycle", root.transform);
		GameObject body = At(Make("CycleBody", lightCycle.transform), 0, 0.5f, 0);
		Add<BoxCollider>(body, "size", new Vector3(0.6f, 1, 2));
		TextureAtlas bodyAtlas = Atlas(body, MeshType.Cycle);
		NetworkPlayerCollision collision = Add<NetworkPlayerCollision>(body, "networkPlayerController", controller);
		// The trail sits 1.8 m behind the cycle's centre and starts inactive.
		GameObject trail = At(Make("Trail", lightCycle.transform, active: false), 0, 0, -1.8f);
		NetworkPlayerColors colors = Add<NetworkPlayerColors>(root, "cycleBody", bodyAtlas, "trail", Atlas(trail, MeshType.Trail));
		Add<NetworkTronTrail>(trail, "networkPlayerColors", colors);

		NetworkMovePlayer move = Add<NetworkMovePlayer>(root, "myCamera", camera, "lightCycle", lightCycle.transform,
			"cycleBody", body.AddComponent<Animator>(), "engineAudio", Sound("Engine", 1f, root.transform));
		GameObject disc = Prefab<BoxCollider>("NetworkDisc", "NetworkDisc");
		Add<NetworkMoveDisc>(disc, "textureAtlas", Atlas(disc, MeshType.Disc), "sparks", disc.AddComponent<ParticleSystem>());
		GameObject bomb = Prefab<BoxCollider>("NetworkBomb", "NetworkBomb");
		bomb.AddComponent<MeshRenderer>();
		bomb.AddComponent<NetworkBombController>();
		NetworkPowerups powerups = Add<NetworkPowerups>(root, "vrInput", root.AddComponent<VRInput>(), "networkMovePlayer", move,
			"networkPlayerCollision", collision, "cycleBody", body.GetComponent<MeshRenderer>(), "trail", trail.GetComponent<MeshRenderer>(),
			"disc", disc, "networkPlayerColors", colors, "discThrowRight", At(Make("DiscThrowRight", lightCycle.transform), 1.5f, 0.5f, 1).transform,
			"bomb", bomb, "boostParticles", root.AddComponent<ParticleSystem>(), "shieldParticles", body.AddComponent<ParticleSystem>());
		foreach (string sound in new[] { "boostAudio", "shieldAudio", "discAudio", "bombAudio" })
			Engine.Set(powerups, sound, Sound(sound, 1f, root.transform));
		// Spawned players start with movement and power-ups switched off.
		move.enabled = false;
		powerups.enabled = false;

		GameObject stars = Make("Stars", root.transform, active: false);
		Add<NetworkActivateStars>(stars, "networkPlayerController", controller);
		GameObject hud = Make("HUD", root.transform, active: false);
		// Three stars named Star0 to Star2 start hidden, and the HUD gets four power-up labels.
		Engine.Set(controller, "starTransforms", new[] { 0, 1, 2 }.Select(i => Make("Star" + i, stars.transform, active: false).transform).ToArray());
		Engine.Set(controller, "powerupsValues", new[] { 0, 1, 2, 3 }.Select(i => Label("Powerup" + i, hud.transform)).ToArray());
		// Names and values alternate, so the loop below steps by two and sets field i to value
		// i+1.
		object[] fields = { "cameraContainer", rotator, "meshFilter", body.GetComponent<MeshFilter>(), "playerMesh", Quad(),
			"networkPlayerColors", colors, "cycleBodyTextureAtlas", bodyAtlas, "hudCanvas", hud, "networkMovePlayer", move,
			"networkPlayerCollision", collision, "networkPowerups", powerups, "stars", stars, "trail", trail,
			"lightCycle", lightCycle, "explosion", Make("Explosion", root.transform, active: false) };
		for (int i = 0; i < fields.Length; i += 2)
			Engine.Set(controller, (string)fields[i], fields[i + 1]);
		return At(root, 0, 0, -20);
	}

	private static void MainMenu()
	{
		// The online play button uses button index 0.
		Label("NetworkText").gameObject.AddComponent<NetworkText>();
		GameObject play = Make("PlayCanvasOnline");
		play.AddComponent<VRInteractiveItem>();
		Add<VRInteractiveButton>(play, "button", 0);
	}

	private static void GridWin()
	{
		// Every canvas starts hidden. The results board has eight rows, each with its own Value
		// label.
		GameObject levelUp = Make("LevelUpCanvas", null, active: false);
		Add<LevelUpCanvasController>(levelUp, "levelText", Label("Level", levelUp.transform), "bonusText", Label("Bonus", levelUp.transform), "boom", Sound("LevelUpBoom", 1f));
		GameObject board = Make("ResultsCanvas", null, active: false);
		GridWinCanvasController results = Add<GridWinCanvasController>(board, "boom", Sound("Boom", 1f), "levelUpCanvas", levelUp,
			"mainMenu", Make("MainMenuButton", null, active: false), "refillPowerups", Make("RefillButton", null, active: false),
			"errorAudio", Sound("ErrorAudio", 1f), "notEnoughCredits", Sound("NotEnoughCredits", 1f),
			"gridCanvasText", new[] { 0, 1, 2, 3, 4, 5, 6, 7 }.Select(i => Label("Value", Make("Row" + i, board.transform, active: false).transform)).ToArray());
		GameObject credits = Make("CreditsCanvas", null, active: false);
		CreditsCanvasController creditsCanvas = Add<CreditsCanvasController>(credits, "levelText", Label("Level", credits.transform),
			"expSlider", Make("Experience", credits.transform).AddComponent<Slider>(), "movementSpeedDescription", Label("Speed", credits.transform),
			"matchBonusDescription", Label("Bonus", credits.transform), "creditsText", Label("Credits", credits.transform), "coinAudio", Sound("Coins", 1f));
		// Player colours and win particles are empty arrays.
		Add<GridWinSceneController>(Make("GridWinSceneController"), "trumpets", Sound("Trumpets", 1f), "matchWinsAudio", Add<AudioSource>(Make("MatchWins")),
			"matchResults", Sound("MatchResults", 1f), "music1", Sound("Music1", 1f), "music2", Sound("Music2", 1f),
			"gridWinCanvasController", results, "creditCanvas", creditsCanvas, "playerColors", new PlayerColors[0], "winParticles", new GameObject[0]);
	}
}
