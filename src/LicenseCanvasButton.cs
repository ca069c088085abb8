/*
 * Awards a one-time credit bonus when the gazed-at entry is pressed, playing a laser sound and
 * turning its text or image red; further presses do nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Menu;
using VRStandardAssets.Utils;

public class LicenseCanvasButton : MonoBehaviour {
    [SerializeField] AudioSource laserAudio;
    VRInteractiveItem interactiveItem;
    Text text;
    Image image;
    /// <summary>
    /// Set after the first award and never reset here, so each component pays its bonus once while
    /// it exists.
    /// </summary>
    bool isUsed = false;
    [SerializeField] int bonus = 1;

    void Awake() {
        interactiveItem = transform.GetComponent<VRInteractiveItem>();
        text = GetComponent<Text>();
        image = GetComponent<Image>();
    }

    void OnEnable() {
        interactiveItem.OnDown += HandleDown;
    }

    void OnDisable() {
        interactiveItem.OnDown -= HandleDown;
    }

    public void HandleDown() {
        if (isUsed) return;
        if (laserAudio) laserAudio.Play();
        if (text) text.color = Color.red;
        if (image) image.color = Color.red;

        CreditsCanvasController.creditsCanvasController.ChangeCredits(bonus);
        
        isUsed = true;
    }
}
