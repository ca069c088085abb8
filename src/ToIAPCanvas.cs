/*
 * On press, turns off the listed canvases and fades in the IAP canvas, blocking scene input until
 * the fade ends.
 */
using System.Collections;
using UnityEngine;
using VRStandardAssets.Utils;

public class ToIAPCanvas : MonoBehaviour
{
	// Private serialized fields.
	[SerializeField]
	private UIFader 	IAPCanvas;
	[SerializeField]
	private GameObject[]	canvases;

	// Private fields.
	private VRInteractiveItem interactiveItem;              // Reference to the VRInteractiveItem

	void Awake()
	{
		// get VRInteractiveItem.
		interactiveItem = transform.GetComponent<VRInteractiveItem>();
	}

	// Called when canvas is enabled.
	void OnEnable()
	{
		// Subscribe to functions.
		interactiveItem.OnDown += HandleDown;
	}

	// Called when VRInteractiveButton is disabled.
	void OnDisable()
	{
		// Unsubscribe to functions.
		interactiveItem.OnDown -= HandleDown;
	}

	// Called when player presses select.
	void HandleDown()
	{
		// Ignored while MySceneManager blocks input, so presses during a fade start no second
		// switch.
		if (MySceneManager.mySceneManager.acceptInput)
			StartCoroutine(ToCanvas());
	}

	// Switch to desired canvas.
	IEnumerator ToCanvas()
	{
		// Disable reaction to input.
		MySceneManager.mySceneManager.acceptInput = false;

		// Other canvases go off before the IAP canvas appears, so only one menu shows during the
		// fade.
		for(int i = 0; i < canvases.Length; i++)
			canvases[i].SetActive(false);

		IAPCanvas.gameObject.SetActive(true);
		// Waiting on the fade keeps input off until it completes; input returns only after that.
		yield return StartCoroutine(IAPCanvas.InteruptAndFadeIn(true));

		// Reenable reaction to input.
		MySceneManager.mySceneManager.acceptInput = true;
	}
}
