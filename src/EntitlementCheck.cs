/*
 * On start, initialises the Oculus Platform SDK and asks whether the user is entitled to the app.
 * The entitlement dialog is shown if setup throws or if the asynchronous reply reports an error.
 */
using UnityEngine;
using Oculus.Platform;
using Oculus.Platform.Models;

public class EntitlementCheck : MonoBehaviour
{
	[SerializeField]
	private GameObject entitlementDialog;

	// Check if app is entitled to daemon performance.
	void Start()
	{
		try
		{
			Core.Initialize("YOUR_OCULUS_APP_ID");
			Entitlements.IsUserEntitledToApplication().OnComplete(IsUserEntitledToApplicationCallback);
		}
		catch
		{
			entitlementDialog.SetActive(true);
		}
	}

	// Callback handles result of entilement call to Oculus platform.
	void IsUserEntitledToApplicationCallback(Message msg)
	{
		// Any error reply, not only a missing entitlement, shows the dialog.
		if (!msg.IsError) 							// IsUserEntitledToApplication() was successful.
			Debug.Log("Entitlement check passed");
		else 										// IsUserEntitledToApplication() generated an error.
		{
			Debug.Log("Entitlement check failed");
			entitlementDialog.SetActive(true);
		}
	}
}
