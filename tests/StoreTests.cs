/*
 * Drives each store through StoreTest's helpers. A test selects an item, confirms in the dialog
 * and runs the engine long enough for coroutines to finish. It then checks credits, labels and
 * what Saved reads from the file. Covers the colour, upgrade and quantity stores, their price
 * thresholds, the slider limits, and the IAP canvas with its unlock-all icon and checkout replies.
 * Paid replies are passed by reflection to the controller's private callbacks.
 */
using System.Reflection;
using Oculus.Platform;
using Oculus.Platform.Models;
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Menu;
using Xunit;

public class StoreTests : StoreTest
{
	[Fact]
	public void ColourStoreSellsAColourAndAppliesIt()
	{
		gm.credits = 600;
		TextureAtlas front = OpenColourStore();
		// Colour 0 of body 0 is owned by default, so its price row is hidden from the start.
		Assert.False(costs[0].textArray[0].transform.parent.gameObject.activeSelf);
		Engine.Frame();
		Assert.Equal(0.5f, bodies[0].transformArray[0].localEulerAngles.y, 3);

		// Body 1, colour 3 costs 500, leaving 100 of the 600.
		Select(0, 1, 3);
		Assert.True(dialog.gameObject.activeSelf);
		Confirm(1);
		Engine.Run(2f);

		Assert.Equal(100, gm.credits);
		Assert.False(costs[1].textArray[3].transform.parent.gameObject.activeSelf);
		Assert.Same(GameColors.gameColors.blackWhiteAtlas[1], front.GetComponent<MeshRenderer>().material);
		GameManager saved = Saved();
		Assert.True(saved.colorsPurchased[1].boolArray[3]);
		// The purchase also applies the colour, and the saved body colour becomes Black for body
		// 1.
		Assert.Equal(GameColors.BodyColor.Black, saved.player1.bodyColor);
		Assert.Equal(90f, bodies[0].transformArray[0].localEulerAngles.y, 3);
		Assert.Equal(60f, bodies[1].transformArray[3].localEulerAngles.y, 3);
	}

	[Fact]
	public void OwnedColourIsAppliedAndSavedAtOnceAndModelsGrowAndShrink()
	{
		// Owning the colour beforehand means selecting it opens no dialog and charges nothing; the
		// colour is saved at once.
		gm.colorsPurchased[1].boolArray[2] = true;
		gm.credits = 600;
		OpenColourStore();
		var store = StoreCanvasController.storeCanvasController;

		Select(0, 1, 2);

		Assert.False(dialog.gameObject.activeSelf);
		Assert.Equal(GameColors.EmissionColor.Yellow, Saved().player1.emissionColor);
		Assert.Equal(600, gm.credits);
		// The coroutine is started directly. After two seconds, the stand of body 1, colour 5 has
		// grown from 0.1 to at least 1.
		store.StartCoroutine(store.GrowCycleBody());
		Engine.Run(2f);
		Assert.True(bodies[1].transformArray[5].parent.localScale.x >= 1f);
		store.StartCoroutine(store.UngrowCycleBody());
		Engine.Run(2f);
		Assert.True(bodies[0].transformArray[0].parent.localScale.x <= 0.1f);
	}

	[Fact]
	public void UpgradeStoreShowsSavedLevelsAndSellsTheNextLevel()
	{
		// Level 2 shows a price of 2000 and a matching description. Level 3 hides its price row,
		// and selecting that entry opens no dialog.
		gm.powerupUpgrades[2].intArray[1] = 2;
		gm.powerupUpgrades[3].intArray[0] = 3;
		gm.credits = 1000;
		OpenUpgradeStore();
		Assert.Equal("2", levels[2].textArray[1].text);
		Assert.Equal("2000", prices[2].textArray[1].text);
		Assert.Equal("through <b>2 trails</b>", descriptions[2].textArray[1].text);
		Assert.False(prices[3].textArray[0].transform.parent.gameObject.activeSelf);
		Assert.Equal(Color.white, icons.transformArray[0].GetComponent<Image>().color);
		Assert.False(icons.transformArray[0].GetComponent<MenuItemAnimation>().enabled);
		Select(1, 3, 0);
		Assert.False(dialog.gameObject.activeSelf);

		// Buying power-up 0's second upgrade at 1000 uses exactly the 1000 credits held.
		Select(1, 0, 1);
		Confirm(2);
		Engine.Run(2f);

		Assert.Equal(0, gm.credits);
		Assert.Equal("2", levels[0].textArray[1].text);
		Assert.Equal("2000", prices[0].textArray[1].text);
		Assert.Equal("for <b>2 seconds</b>", descriptions[0].textArray[1].text);
		Assert.Equal(2, Saved().powerupUpgrades[0].intArray[1]);
	}

	[Fact]
	public void QuantityStoreSellsTheSliderAmount()
	{
		gm.credits = 600;
		var plus = OpenQuantityStore().plus;
		Assert.Equal("x 5", counts[2].text);

		// Power-up 2 costs 200 each. Two + presses move the slider from 1 to 3, so 3 × 200 = 600
		// leaves 0 credits, and the count goes from 5 to 8.
		Select(2, 2);
		plus.Down();
		plus.Down();
		Assert.Equal("3", quantityText.text);
		Confirm(3);
		Engine.Run(2f);

		Assert.Equal(0, gm.credits);
		Assert.Equal("x 8", counts[2].text);
		Assert.Equal(8, Saved().powerups[2]);
	}

	[Theory]
	[InlineData(0, 0, 1)]
	[InlineData(3, 1, 3)]
	[InlineData(12, 0, 10)]
	[InlineData(1, 4, 1)]
	public void SliderPressesSetTheAmountWithinItsRange(int plusses, int minuses, int amount)
	{
		gm.credits = 5000;
		(var plus, var minus) = OpenQuantityStore();
		// Power-up 3 costs 250, and the amount stays within 1 to 10. Twelve presses stop at 10: 5
		// + 10 = 15 power-ups and 5000 − 2500 = 2500 credits.
		Select(2, 3);
		for (int i = 0; i < plusses; i++)
			plus.Down();
		for (int i = 0; i < minuses; i++)
			minus.Down();

		Confirm(3);
		Engine.Run(5f);

		Assert.Equal(5 + amount, gm.powerups[3]);
		Assert.Equal(5000 - 250 * amount, gm.credits);
	}

	// Colour at 500, upgrade at 1000, three power-ups at 100.
	[Theory]
	[InlineData(0, 499, false)]
	[InlineData(0, 500, true)]
	[InlineData(1, 999, false)]
	[InlineData(1, 1000, true)]
	[InlineData(2, 299, false)]
	[InlineData(2, 300, true)]
	public void PurchaseNeedsCreditsAtLeastThePrice(int store, int credits, bool bought)
	{
		gm.credits = credits;
		if (store == 0)
			OpenColourStore();
		else if (store == 1)
			OpenUpgradeStore();
		else
		{
			var plus = OpenQuantityStore().plus;
			plus.Down();
			plus.Down();
		}
		// For the quantity store, value1 0 is power-up 0 at 100; the two + presses make three,
		// costing 300.
		Select(store, 0, 1);
		Confirm(store + 1);
		Engine.Run(0.2f);

		// A refusal plays both sounds and leaves the dialog open; a purchase closes it.
		Assert.Equal(!bought, errorAudio.isPlaying && notEnoughCredits.isPlaying);
		Assert.Equal(!bought, dialog.gameObject.activeSelf);
		Engine.Run(2f);
		Assert.Equal(bought ? 0 : credits, gm.credits);
	}

	[Fact]
	public void IAPCanvasFadesInAndAFailedCheckoutSaysSo()
	{
		(IAPCanvasController iap, var fader, var toIAP) = BuildIAPCanvas();
		Engine.Frame();
		Assert.False(iap.gameObject.activeSelf);
		Engine.Frame();
		Assert.Equal(0, gm.credits);

		// While input is not accepted, the press does nothing.
		MySceneManager.mySceneManager.acceptInput = false;
		toIAP.Down();
		Assert.False(iap.gameObject.activeSelf);
		MySceneManager.mySceneManager.acceptInput = true;
		toIAP.Down();
		Assert.True(iap.gameObject.activeSelf);
		Assert.False(mainMenu.activeSelf);
		Assert.False(MySceneManager.mySceneManager.acceptInput);
		// After 0.6 s the fade has reached full alpha and input is accepted again.
		Engine.Run(0.6f);
		Assert.Equal(1f, fader.alpha);
		Assert.True(MySceneManager.mySceneManager.acceptInput);

		Select(3, 0);
		Assert.True(dialog.gameObject.activeSelf);
		Confirm(7);
		Assert.Equal("Purchasing CREDITS...", networkText.text);
		// One frame after confirming, the failure text replaces the purchasing text and the dialog
		// closes.
		Engine.Frame();
		Assert.Equal("Purchase unsuccessful. Please try again later", networkText.text);
		Assert.False(dialog.gameObject.activeSelf);
	}

	[Theory]
	[InlineData(true, 3, true)]
	[InlineData(false, 3, false)]
	[InlineData(true, 2, false)]
	public void UnlockAllShowsDoneWhenEverythingIsOwned(bool allColours, int lastLevel, bool done)
	{
		// Only the first colour of each body is owned unless allColours is set. Every upgrade is
		// at 3 except the last, which is set to lastLevel. Only the first data row therefore owns
		// everything.
		foreach (BoolArray body in gm.colorsPurchased)
			for (int j = 0; j < body.boolArray.Length; j++)
				body.boolArray[j] = allColours || j == 0;
		foreach (IntArray upgrades in gm.powerupUpgrades)
			for (int j = 0; j < upgrades.intArray.Length; j++)
				upgrades.intArray[j] = 3;
		gm.powerupUpgrades[3].intArray[2] = lastLevel;
		var toIAP = BuildIAPCanvas().toIAP;
		Engine.Frame();
		toIAP.Down();

		Assert.Equal(done, unlockAllIcon.GetComponent<Image>().color == Color.white);
		Assert.Equal(!done, unlockAllIcon.GetComponent<MenuItemAnimation>().enabled);
		Assert.Equal(!done, unlockAllIcon.GetComponent<BoxCollider>().enabled);
		Select(3, 1);
		Assert.Equal(!done, dialog.gameObject.activeSelf);
	}

	[Fact]
	public void FailedUnlockAllCheckoutUnlocksNothing()
	{
		BuildIAPCanvas();
		Select(3, 1);
		Confirm(7);
		Assert.Equal("Purchasing UNLOCK ALL...", networkText.text);
		Engine.Run(1f);

		Assert.Equal("Purchase unsuccessful. Please try again later", networkText.text);
		// After the failed checkout, colour 5 of body 1 stays unowned and upgrade 0 of power-up 2
		// stays at level 1.
		Assert.False(gm.colorsPurchased[1].boolArray[5]);
		Assert.Equal(1, gm.powerupUpgrades[2].intArray[0]);
	}

	// The store here answers unpaid; these paid replies are built by the test alone.
	[Theory]
	[InlineData("CREDITS", "LaunchCheckoutFlowCallback")]
	[InlineData("UNLOCKALL", "LaunchCheckoutFlowCallback")]
	[InlineData("CREDITS", "GetViewerPurchasesCallback")]
	[InlineData("UNLOCKALL", "GetViewerPurchasesCallback")]
	public void PaidReplyGrantsItsOffer(string sku, string callback)
	{
		IAPCanvasController iap = BuildIAPCanvas().iap;
		Select(3, sku == "CREDITS" ? 0 : 1);
		// Callbacks whose names start with L (LaunchCheckoutFlowCallback) get a single Purchase;
		// GetViewerPurchasesCallback gets a PurchaseList.
		Message paid = callback[0] == 'L' ? new Message(new Purchase(sku)) : new Message(new PurchaseList { new Purchase(sku) });
		// Both callbacks are private instance methods, hence the NonPublic binding flags.
		typeof(IAPCanvasController).GetMethod(callback, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(iap, new object[] { paid });
		Engine.Run(2f);

		GameManager saved = Saved();
		// CREDITS grants 1000 credits. UNLOCKALL grants the last colour of body 1 and raises
		// upgrade 0 of power-up 2 to level 3, as the next line checks.
		Assert.Equal(sku == "CREDITS" ? 1000 : 0, saved.credits);
		Assert.Equal(sku == "UNLOCKALL", saved.colorsPurchased[1].boolArray[5] && saved.powerupUpgrades[2].intArray[0] == 3);
		Assert.Equal(sku == "UNLOCKALL", unlockAllIcon.GetComponent<Image>().color == Color.white);
	}
}
