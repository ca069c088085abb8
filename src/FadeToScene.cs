/*
 * Gaze button that asks MySceneManager to switch to the chosen scene, with or without a fade, when
 * its VRInteractiveItem is pressed. Presses are ignored while the manager's acceptInput flag is
 * false, and the subscription to OnDown lasts only while this component is enabled.
 */
using UnityEngine;
using VRStandardAssets.Utils;

public class FadeToScene : MonoBehaviour
{
    [SerializeField]
    private MySceneManager.Scenes toScene;
    [SerializeField]
    private bool fade;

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
        if (MySceneManager.mySceneManager.acceptInput)
        {
            MySceneManager.mySceneManager.ToScene(toScene, fade);
        }
    }
}
