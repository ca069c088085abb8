/*
 * Forwards a press on a gaze-selectable store item to one of four store controllers, chosen by a
 * serialized enum, passing one or two integers set in the Inspector.
 */
using UnityEngine;
using VRStandardAssets.Utils;

public class StoreCanvasSelection : MonoBehaviour
{
	// Selection enum.
	enum Selection
	{
		StoreCanvas,
		PowerupCanvas,
		PowerupCanvasQuantity,
		IAPCanvas,
	}

	// Private serialized field.
	[SerializeField]
	private Selection	selection;
	/// <summary>
	/// Meaning depends on selection: for the colour store, value1 is the body colour and value2 the
	/// emission colour. The quantity and IAP choices use value1 only.
	/// </summary>
	[SerializeField]
	private int 		value1;
	[SerializeField]
	private int 		value2;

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
		// Subscribed on enable and removed on disable, so a hidden item ignores presses and
		// re-enabling never adds a second handler.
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
		if (selection == Selection.StoreCanvas)
			StoreCanvasController.storeCanvasController.CheckIsPurchased(value1, value2);
		else if (selection == Selection.PowerupCanvas)
			PowerupStoreCanvasController.powerupStoreCanvasController.OpenDialog(value1, value2);
		else if (selection == Selection.PowerupCanvasQuantity)
			PowerupStoreCanvasQuantityController.powerupStoreCanvasQuantityController.UpdateSelection(value1);
		else if (selection == Selection.IAPCanvas)
			IAPCanvasController.iapCanvasController.UpdateSelection(value1);
	}
}
