/*
 * Gaze button that adds a fixed amount to a slider on each press. Awake caches the
 * VRInteractiveItem so that OnEnable can subscribe to OnDown, and OnDisable unsubscribes.
 */
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Utils;

public class ChangeSlider : MonoBehaviour
{
    [SerializeField]
    private Slider slider;
    [SerializeField]
    private float change;

    private VRInteractiveItem interactiveItem;


    private void Awake()
    {
        interactiveItem =  transform.GetComponent<VRInteractiveItem>();
    }

    private void OnEnable()
    {
        interactiveItem.OnDown += HandleDown;
    }

    private void OnDisable ()
    {
        interactiveItem.OnDown -= HandleDown;
    }

    private void HandleDown ()
    {
        // Slider clamps to its own range, so a negative change lowers the value and repeated
        // presses stop at the limits.
        slider.value += change;
    }
}
