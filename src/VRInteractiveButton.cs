/*
 * Routes a press on a gaze-selectable button to one action picked by a serialized enum. The
 * actions are starting an online match search, confirming a colour, power-up, quantity or IAP
 * purchase, choosing comfort mode, or refilling power-ups after a match. Each action goes through
 * a static instance, so the target controller must have run Awake before a press.
 */
using UnityEngine;
using VRStandardAssets.Utils;

public class VRInteractiveButton : MonoBehaviour
{
	// Button enum.
	enum Button
	{
		PlayCanvasOnline,
		StoreCanvasConfirmPurchase,
		PowerupCanvasConfirmPurchase,
		PowerupCanvasConfirmQuantityPurchase,
		SettingsCanvasCasual,
		SettingsCanvasIntense,
		GridWinCanvasRefillPowerups,
		IAPCanvasConfirmPurchase,
	}

	// Private serialized field.
	[SerializeField]
	private Button button;

	// Private Fields.
	VRInteractiveItem interactiveItem;              // Reference to the VRInteractiveItem

	// Get VRInteractiveItem.
	void Awake()
	{
		interactiveItem = transform.GetComponent<VRInteractiveItem>();
	}

	// Subscribe to functions.
	void OnEnable()
	{
		// The handler lives only while the button is enabled, so hidden buttons ignore presses.
		interactiveItem.OnDown += HandleDown;
	}

	// Unsubscribe to functions.
	void OnDisable()
	{
		interactiveItem.OnDown -= HandleDown;
	}

	// When movement selection is chosen.
	void HandleDown()
	{
		// Exactly one branch runs per press, and no acceptInput check is made here.
		if (button == Button.PlayCanvasOnline)
			MyNetworkManager.myNetworkManager.FindInternetMatch();
		else if (button == Button.StoreCanvasConfirmPurchase)
			StoreCanvasController.storeCanvasController.PurchaseColor();
		else if (button == Button.PowerupCanvasConfirmPurchase)
			PowerupStoreCanvasController.powerupStoreCanvasController.PurchaseUpgrade();
		else if (button == Button.PowerupCanvasConfirmQuantityPurchase)
			PowerupStoreCanvasQuantityController.powerupStoreCanvasQuantityController.PurchasePowerup();
		else if (button == Button.SettingsCanvasCasual)
			SettingsCanvasController.settingsCanvasController.SetComfort(true);
		else if (button == Button.SettingsCanvasIntense)
			SettingsCanvasController.settingsCanvasController.SetComfort(false);
		else if (button == Button.GridWinCanvasRefillPowerups)
			GridWinCanvasController.gridWinCanvasController.RefillPowerups();
		else if (button == Button.IAPCanvasConfirmPurchase)
			IAPCanvasController.iapCanvasController.PurchaseIAP();
	}
}
