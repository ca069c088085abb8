/*
 * Builds in code the objects the store tests need. The constructor sets up a saved profile via
 * StartGameManager, GameColors, MySceneManager, a credits canvas, a hidden purchase dialog and two
 * audio sources shared by every store. Each Open method and BuildIAPCanvas then builds one store
 * controller with Build, passing its serialized fields by name. Those methods keep the labels,
 * icons and counts in fields so tests can read them. Select and Confirm stand in for gaze presses,
 * and Saved reloads the save file into a separate GameManager.
 */
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Menu;
using VRStandardAssets.Utils;

// The main menu's parts the stores use (profile, colours, scene manager, credits, one dialog).
public abstract class StoreTest : EngineTest
{
	protected readonly GameManager gm;
	protected readonly DialogBox dialog;
	/// <summary>
	/// Every store gets these same two sources, so a test can check refusal sounds whichever store
	/// it opened.
	/// </summary>
	protected readonly AudioSource errorAudio, notEnoughCredits;
	protected TransformArray[] bodies;
	protected TextArray[] costs, levels, prices, descriptions;
	protected TransformArray icons;
	protected Text quantityText, networkText;
	protected Text[] counts;
	protected GameObject mainMenu, unlockAllIcon;

	protected StoreTest()
	{
		gm = StartGameManager();
		// Two materials go in blackWhiteAtlas; StoreTests expects buying body 1 to put
		// blackWhiteAtlas[1] on the front cycle.
		Build<GameColors>("GameColors", ("blackWhiteAtlas", new[] { new Material(), new Material() }), ("trailAtlas", new Material()));
		Build<MySceneManager>("MySceneManager");
		Build<CreditsCanvasController>("CreditsCanvas", ("levelText", Make<Text>()), ("expSlider", Make<Slider>()),
			("movementSpeedDescription", Make<Text>()), ("matchBonusDescription", Make<Text>()),
			("creditsText", Make<Text>()), ("coinAudio", Make<AudioSource>()));
		dialog = Build<DialogBox>("PurchaseDialog", ("deactiveItems", new BoxCollider[0]));
		// The dialog starts hidden, so its active state tells a test whether a selection opened
		// it.
		dialog.gameObject.SetActive(false);
		errorAudio = Make<AudioSource>();
		notEnoughCredits = Make<AudioSource>();
	}

	protected static T Make<T>(Transform parent = null) where T : Component
	{
		GameObject go = new GameObject(typeof(T).Name);
		go.transform.parent = parent;
		return go.AddComponent<T>();
	}

	// Labels in rows of their own, as the stores hide a price's row.
	protected static TextArray[] Labels(int rows, string text)
	{
		TextArray[] labels = new TextArray[rows];
		for (int i = 0; i < rows; i++)
		{
			// Two rows get six labels each (matching the colour store's six bodies per row); any
			// other count gets three labels per row.
			labels[i] = new TextArray(rows == 2 ? 6 : 3);
			for (int j = 0; j < labels[i].textArray.Length; j++)
				(labels[i].textArray[j] = Make<Text>(new GameObject("Row").transform)).text = text;
		}
		return labels;
	}

	// A gaze-selectable object and its script, woken once its fields are set.
	protected static VRInteractiveItem Item<T>(params (string field, object value)[] fields) where T : MonoBehaviour
	{
		GameObject go = new GameObject(typeof(T).Name);
		// Without this, AddComponent would wake the script immediately, before Engine.Set fills
		// its fields.
		go.SetActive(false);
		VRInteractiveItem item = go.AddComponent<VRInteractiveItem>();
		T script = go.AddComponent<T>();
		foreach ((string field, object value) in fields)
			Engine.Set(script, field, value);
		go.SetActive(true);
		return item;
	}

	// Selection presses: 0 colour, 1 upgrade, 2 power-up, 3 offer.
	protected static void Select(int selection, int value1, int value2 = 0)
	{
		// Every press builds a new item. value1 and value2 pick the entry, e.g. Select(0, 1, 3) is
		// body 1, colour 3.
		Item<StoreCanvasSelection>(("selection", selection), ("value1", value1), ("value2", value2)).Down();
	}

	// Confirm presses: 1 colour, 2 upgrade, 3 power-up, 7 offer.
	protected static void Confirm(int button)
	{
		// StoreTests relies on this order when it calls Confirm(store + 1) for the colour, upgrade
		// and power-up stores.
		Item<VRInteractiveButton>(("button", button)).Down();
	}

	protected TextureAtlas OpenColourStore()
	{
		bodies = new TransformArray[2];
		for (int i = 0; i < 2; i++)
		{
			bodies[i] = new TransformArray(6);
			for (int j = 0; j < 6; j++)
			{
				Transform stand = new GameObject("Stand").transform;
				(bodies[i].transformArray[j] = new GameObject("Body").transform).parent = stand;
				// Each body sits under a Stand at scale 0.1. The grow and shrink checks read the
				// stand's scale, not the body's.
				stand.localScale = Vector3.one * 0.1f;
			}
		}
		// Every colour price reads 500; the purchase threshold tests use 499 and 500 against it.
		costs = Labels(2, "500");
		TextureAtlas front = Make<TextureAtlas>();
		Build<StoreCanvasController>("StoreCanvas", ("player1FrontCycle", front), ("particleAnimation", Make<ParticleSystem>()),
			("purchaseDialog", dialog), ("colorChangeAudio", Make<AudioSource>()), ("errorAudio", errorAudio),
			("notEnoughCredits", notEnoughCredits), ("bikesCycleBody", bodies), ("bikesCost", costs));
		return front;
	}

	protected void OpenUpgradeStore()
	{
		icons = new TransformArray(3);
		for (int j = 0; j < 3; j++)
			(icons.transformArray[j] = Make<MenuItemAnimation>().transform).gameObject.AddComponent<Image>().color = Color.black;
		levels = Labels(4, "");
		prices = Labels(4, "");
		descriptions = Labels(4, "");
		Build<PowerupStoreCanvasController>("PowerupStoreCanvas", ("descriptions", descriptions),
			("icons", new[] { icons, icons, icons, icons }), ("levels", levels), ("prices", prices),
			("purchaseDialog", dialog), ("errorAudio", errorAudio), ("notEnoughCredits", notEnoughCredits));
	}

	// Power-ups cost 100, 150, 200 and 250; the slider runs 1 to 10, + and - step it by one.
	protected (VRInteractiveItem plus, VRInteractiveItem minus) OpenQuantityStore()
	{
		Slider slider = Make<Slider>();
		slider.maxValue = 10f;
		slider.minValue = slider.value = 1f;
		counts = new Text[4];
		Text[] cost = new Text[4];
		for (int i = 0; i < 4; i++)
		{
			counts[i] = Make<Text>();
			(cost[i] = Make<Text>()).text = (100 + 50 * i).ToString();
		}
		var store = Build<PowerupStoreCanvasQuantityController>("PowerupQuantityCanvas",
			("purchaseDialog", dialog), ("slider", slider), ("quantityText", quantityText = Make<Text>()),
			("errorAudio", errorAudio), ("notEnoughCredits", notEnoughCredits), ("powerupsValue", counts), ("powerupsCost", cost));
		// Wired here so moving the slider updates quantityText; two + presses from 1 read "3".
		slider.onValueChanged.AddListener(store.UpdateQuantityText);
		// Returns the + and - items, which move the slider by +1 and -1.
		return (Item<ChangeSlider>(("slider", slider), ("change", 1f)), Item<ChangeSlider>(("slider", slider), ("change", -1f)));
	}

	// The IAP canvas is active when the scene loads and switches itself off on its Start.
	protected (IAPCanvasController iap, UIFader fader, VRInteractiveItem toIAP) BuildIAPCanvas()
	{
		unlockAllIcon = Make<MenuItemAnimation>().gameObject;
		// The icon starts black with a collider. The unlock-all tests expect it to turn white and
		// lose its collider once everything is owned.
		unlockAllIcon.AddComponent<Image>().color = Color.black;
		unlockAllIcon.AddComponent<BoxCollider>();
		IAPCanvasController iap = Build<IAPCanvasController>("IAPCanvas", ("unlockAllIcon", unlockAllIcon.transform),
			("purchaseDialog", dialog.gameObject), ("networkText", networkText = Make<Text>()));
		UIFader fader = iap.gameObject.AddComponent<UIFader>();
		mainMenu = new GameObject("MainMenuCanvas");
		// The fader is passed as the IAP canvas and mainMenu as the canvas to hide; a test checks
		// that mainMenu goes inactive.
		return (iap, fader, Item<ToIAPCanvas>(("IAPCanvas", fader), ("canvases", new[] { mainMenu })));
	}

	// What the save file holds now.
	protected static GameManager Saved()
	{
		// A separate manager, so gm's in-memory values cannot mask what was written.
		GameManager saved = new GameObject("Saved").AddComponent<GameManager>();
		saved.Load();
		return saved;
	}
}
