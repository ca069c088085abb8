/*
 * Sells powerups by quantity: UpdateSelection remembers which powerup was picked and opens the
 * dialog, and PurchasePowerup charges its unit cost times the slider amount, adds the stock and
 * saves. Labels are indexed in parallel with GameManager.powerups.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using VRStandardAssets.Utils;

public class PowerupStoreCanvasQuantityController : MonoBehaviour {
    public static PowerupStoreCanvasQuantityController powerupStoreCanvasQuantityController;
    [SerializeField] DialogBox purchaseDialog;
    [SerializeField] Slider slider;
    [SerializeField] Text quantityText;
    [SerializeField] AudioSource errorAudio, notEnoughCredits;
    [SerializeField] Text[] powerupsValue, powerupsCost;
    
    int selectedPowerup;

    void Awake() {
        powerupStoreCanvasQuantityController = this;
    }

    void OnEnable() {
        for (int i=0; i<powerupsValue.Length; i++) {
            powerupsValue[i].text = "x " + GameManager.gameManager.powerups[i].ToString();
        }
    }

    public void UpdateSelection(int powerup) {
        selectedPowerup = powerup;
        purchaseDialog.gameObject.SetActive(true);
    }

    public void PurchasePowerup() {
        int priceVal = IntParseFast(powerupsCost[selectedPowerup].text);
        // The cast drops any fraction of the slider value. Example: cost label 250 with the slider
        // at 4 charges 1000 and adds 4; a slider at 0 costs nothing and adds nothing.
        int sliderVal = (int)slider.value;
        if (priceVal * sliderVal > GameManager.gameManager.credits) { // not enough credits
            errorAudio.Play();
            notEnoughCredits.PlayDelayed(0.1f);
        } else {
            CreditsCanvasController.creditsCanvasController.ChangeCredits(-priceVal * sliderVal);
            GameManager.gameManager.powerups[selectedPowerup] += sliderVal;
            powerupsValue[selectedPowerup].text = "x " + GameManager.gameManager.powerups[selectedPowerup].ToString();
            purchaseDialog.gameObject.SetActive(false);
            GameManager.gameManager.Save();
        }
    }

    public void UpdateQuantityText(float sliderValue) {
        // Shows the raw float, so a whole-number slider reads as 3 rather than 3.0.
        quantityText.text = sliderValue.ToString();
    }

    /// <summary>
    /// Same digit-by-digit parse as in the upgrade store; cost labels must hold only plain digits.
    /// </summary>
    int IntParseFast(string value) {
        int result = 0;
        for (int i = 0; i < value.Length; i++) {
            char letter = value[i];
            result = 10 * result + (letter - '0');
        }
        return result;
    }
}
