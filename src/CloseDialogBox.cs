/*
 * Gaze button that deactivates its assigned dialog box when its VRInteractiveItem is pressed. It
 * subscribes to OnDown while enabled and unsubscribes when disabled.
 */
using UnityEngine;
using VRStandardAssets.Utils;

public class CloseDialogBox : MonoBehaviour
{
    [SerializeField]
    private GameObject dialogBox;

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

    public void HandleDown ()
    {
        dialogBox.SetActive(false);
    }
}
