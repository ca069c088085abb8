/*
 * Runs the upgrade store, where each powerup has three upgrades at levels 1 to 3 held in
 * GameManager.powerupUpgrades. Every enable redraws each upgrade's level, price and description
 * from those saved levels. OpenDialog remembers which upgrade was chosen and shows the purchase
 * dialog, and PurchaseUpgrade then charges the price currently on screen, raises the level and
 * redraws that one entry. The serialized arrays are indexed [powerup][upgrade] in parallel with
 * powerupUpgrades, so their shapes must match it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using VRStandardAssets.Utils;

public class PowerupStoreCanvasController : MonoBehaviour {
    /// <summary>
    /// Set in Awake; the last instance to wake is the one other code reaches.
    /// </summary>
    public static PowerupStoreCanvasController powerupStoreCanvasController;

    /// <summary>
    /// Chosen entry, set by OpenDialog and read by PurchaseUpgrade; both stay 0 until a dialog is
    /// opened.
    /// </summary>
    int selectedPowerup, selectedUpgrade;

    [SerializeField] TextArray[] descriptions;
    [SerializeField] TransformArray[] icons;
    [SerializeField] TextArray[] levels;
    /// <summary>
    /// Price labels also hold the cost itself: PurchaseUpgrade parses this text back into a number.
    /// </summary>
    [SerializeField] TextArray[] prices;

    [SerializeField] DialogBox purchaseDialog;
    [SerializeField] AudioSource errorAudio, notEnoughCredits;

    void Awake() {
        powerupStoreCanvasController = this;
    }

    void OnEnable() {
        // Bounds come from the saved level table, so every saved entry needs a matching label in
        // each serialized array.
        for (int i=0; i<GameManager.gameManager.powerupUpgrades.Length; i++) {
            for (int j=0; j<GameManager.gameManager.powerupUpgrades[i].intArray.Length; j++) {
                UpdateLevel(i,j);
                UpdateDescription(i,j);
            }
        }
    }

    void UpdateLevel(int i, int j) {
        // Level is the upgrade's current level; the price shown is the cost of the next one.
        // Example: level 1 shows 1000, and buying it moves the entry to level 2, which shows 2000.
        int level = GameManager.gameManager.powerupUpgrades[i].intArray[j];

        levels[i].textArray[j].text = level.ToString();

        if (level == 1) { // price 1000
            prices[i].textArray[j].text = "1000";
        } else if (level == 2) { // price 2,000
            prices[i].textArray[j].text = "2000";
        } else if (level == 3) { // max, no more purchases
            // At level 3 the whole price row is hidden and the icon stops animating and is set
            // white, marking the entry as maxed.
            prices[i].textArray[j].transform.parent.gameObject.SetActive(false);
            icons[i].transformArray[j].GetComponent<VRStandardAssets.Menu.MenuItemAnimation>().enabled = false;
            icons[i].transformArray[j].GetComponent<Image>().color = Color.white;
        } else {
            // Any level outside 1 to 3 still shows its number above, but the price and icon keep
            // whatever they showed before.
            Debug.LogError("ERROR: UpdateLevel could not identify lvl for " + i + ", " + j);
        }
    }

    void UpdateDescription(int i, int j) {
        // Chooses fixed text by powerup i, upgrade j and level 1 to 3; unknown combinations only
        // log an error and leave the old text. The strings use <b> rich-text tags, which show as
        // bold where the Text component has rich text on.
        int level = GameManager.gameManager.powerupUpgrades[i].intArray[j];

        if (i == 0) { // speed
            if (j == 0) { // speed
                if (level == 1) {
                    descriptions[i].textArray[j].text = "Increases speed by <b>50%</b>";
                } else if (level == 2) {
                    descriptions[i].textArray[j].text = "Increases speed by <b>100%</b>";
                } else if (level == 3) {
                    descriptions[i].textArray[j].text = "Increases speed by <b>150%</b>";
                } else {
                     Debug.LogError("ERROR: UpdateDescription could not identify lvl for " + i + ", " + j);
                }                
            } else if (j == 1) { // duration
                if (level == 1) {
                    descriptions[i].textArray[j].text = "for <b>1 second</b>";
                } else if (level == 2) {
                    descriptions[i].textArray[j].text = "for <b>2 seconds</b>";
                } else if (level == 3) {
                    descriptions[i].textArray[j].text = "for <b>3 seconds</b>";
                } else {
                     Debug.LogError("ERROR: UpdateDescription could not identify lvl for " + i + ", " + j);
                }
            } else if (j == 2) { // max number of uses
                // The uses-per-round wording is the same for all four powerups; only the effect
                // and second line differ.
                if (level == 1) {
                    descriptions[i].textArray[j].text = "<b>One</b> use per round";
                } else if (level == 2) {
                    descriptions[i].textArray[j].text = "<b>Two</b> uses per round";
                } else if (level == 3) {
                    descriptions[i].textArray[j].text = "<b>Three</b> uses per round";
                } else {
                     Debug.LogError("ERROR: UpdateDescription could not identify lvl for " + i + ", " + j);
                }
            } else {
                Debug.LogError("ERROR: UpdateDescription could not identify j for " + i);
            }
        }
        else if (i == 1) { // invincibility
            if (j == 0) { // effect
                if (level == 1) {
                    descriptions[i].textArray[j].text = "Invincible and <b>no bike invisibility</b>";
                } else if (level == 2) {
                    descriptions[i].textArray[j].text = "Invincible and <b>invisible bike only</b>";
                } else if (level == 3) {
                    descriptions[i].textArray[j].text = "Invincible and <b>invisible bike/trail</b>";
                } else {
                     Debug.LogError("ERROR: UpdateDescription could not identify lvl for " + i + ", " + j);
                }   
            } else if (j == 1) { // duration
                if (level == 1) {
                    descriptions[i].textArray[j].text = "for <b>1 second</b>";
                } else if (level == 2) {
                    // Invincibility duration grows by half a second per level, unlike the
                    // whole-second steps of speed and bomb.
                    descriptions[i].textArray[j].text = "for <b>1.5 seconds</b>";
                } else if (level == 3) {
                    descriptions[i].textArray[j].text = "for <b>2 seconds</b>";
                } else {
                     Debug.LogError("ERROR: UpdateDescription could not identify lvl for " + i + ", " + j);
                }
            } else if (j == 2) { // max number of uses
                if (level == 1) {
                    descriptions[i].textArray[j].text = "<b>One</b> use per round";
                } else if (level == 2) {
                    descriptions[i].textArray[j].text = "<b>Two</b> uses per round";
                } else if (level == 3) {
                    descriptions[i].textArray[j].text = "<b>Three</b> uses per round";
                } else {
                     Debug.LogError("ERROR: UpdateDescription could not identify lvl for " + i + ", " + j);
                }
            } else {
                Debug.LogError("ERROR: UpdateDescription could not identify j for " + i);
            }
        }
        else if (i == 2) { // disc
            if (j == 0) { // disc speed
                if (level == 1) {
                    descriptions[i].textArray[j].text = "Fires disc with <b>+33% speed</b>";
                } else if (level == 2) {
                    descriptions[i].textArray[j].text = "Fires disc with <b>+66% speed</b>";
                } else if (level == 3) {
                    descriptions[i].textArray[j].text = "Fires disc with <b>+100% speed</b>";
                } else {
                     Debug.LogError("ERROR: UpdateDescription could not identify lvl for " + i + ", " + j);
                }   
            } else if (j == 1) { // move through trails
                if (level == 1) {
                    // This upgrade passes through no trails at level 1; the count rises by 2 per
                    // level, giving 0, 2, 4.
                    descriptions[i].textArray[j].text = "through <b>0 trails</b>";
                } else if (level == 2) {
                    descriptions[i].textArray[j].text = "through <b>2 trails</b>";
                } else if (level == 3) {
                    descriptions[i].textArray[j].text = "through <b>4 trails</b>";
                } else {
                     Debug.LogError("ERROR: UpdateDescription could not identify lvl for " + i + ", " + j);
                }
            } else if (j == 2) { // max number of uses
                if (level == 1) {
                    descriptions[i].textArray[j].text = "<b>One</b> use per round";
                } else if (level == 2) {
                    descriptions[i].textArray[j].text = "<b>Two</b> uses per round";
                } else if (level == 3) {
                    descriptions[i].textArray[j].text = "<b>Three</b> uses per round";
                } else {
                     Debug.LogError("ERROR: UpdateDescription could not identify lvl for " + i + ", " + j);
                }
            } else {
                Debug.LogError("ERROR: UpdateDescription could not identify j for " + i);
            }
        } else if (i == 3) { // bomb
            if (j == 0) { // explosion radius
                if (level == 1) {
                    descriptions[i].textArray[j].text = "Explodes bomb with <b>+3 radius</b>";
                } else if (level == 2) {
                    descriptions[i].textArray[j].text = "Explodes bomb with <b>+4 radius</b>";
                } else if (level == 3) {
                    descriptions[i].textArray[j].text = "Explodes bomb with <b>+5 radius</b>";
                } else {
                     Debug.LogError("ERROR: UpdateDescription could not identify lvl for " + i + ", " + j);
                }   
            } else if (j == 1) { // duration
                if (level == 1) {
                    descriptions[i].textArray[j].text = "for <b>1 second</b>";
                } else if (level == 2) {
                    descriptions[i].textArray[j].text = "for <b>2 seconds</b>";
                } else if (level == 3) {
                    descriptions[i].textArray[j].text = "for <b>3 seconds</b>";
                } else {
                     Debug.LogError("ERROR: UpdateDescription could not identify lvl for " + i + ", " + j);
                }
            } else if (j == 2) { // max number of uses
                if (level == 1) {
                    descriptions[i].textArray[j].text = "<b>One</b> use per round";
                } else if (level == 2) {
                    descriptions[i].textArray[j].text = "<b>Two</b> uses per round";
                } else if (level == 3) {
                    descriptions[i].textArray[j].text = "<b>Three</b> uses per round";
                } else {
                     Debug.LogError("ERROR: UpdateDescription could not identify lvl for " + i + ", " + j);
                }
            } else {
                Debug.LogError("ERROR: UpdateDescription could not identify j for " + i);
            }
        } else {
            Debug.LogError("ERROR: UpdateDescription could not identify i");
        }
    }
    public void OpenDialog(int powerup, int upgrade) {
        // Max-level entries never open the dialog, which also keeps PurchaseUpgrade away from
        // their hidden price label.
        if (GameManager.gameManager.powerupUpgrades[powerup].intArray[upgrade] == 3) return; // already max level
        selectedPowerup = powerup;
        selectedUpgrade = upgrade;
        purchaseDialog.gameObject.SetActive(true);
    }

    public void PurchaseUpgrade() {
        // Price must be read before UpdateLevel below rewrites this label for the next level.
        int priceVal = IntParseFast(prices[selectedPowerup].textArray[selectedUpgrade].text);
        // Equal credits are enough. Example: with 1500 credits, a 2000 upgrade plays the error
        // sound and then the not-enough-credits clip 0.1 seconds later, while a 1000 upgrade
        // succeeds and leaves 500.
        if (priceVal > GameManager.gameManager.credits) { // not enough credits
            errorAudio.Play();
            notEnoughCredits.PlayDelayed(0.1f);
        } else {
            // Level goes up before the redraw so UpdateLevel and UpdateDescription show the new
            // level and next price.
            GameManager.gameManager.powerupUpgrades[selectedPowerup].intArray[selectedUpgrade]++;
            CreditsCanvasController.creditsCanvasController.ChangeCredits(-priceVal);
            UpdateLevel(selectedPowerup, selectedUpgrade);
            UpdateDescription(selectedPowerup, selectedUpgrade);
            // The dialog closes only on success; on failure it stays open.
            purchaseDialog.gameObject.SetActive(false);
        }
    }

    int IntParseFast(string value) {
        // Turns each character into its digit by subtracting the code of '0', and shifts the
        // total one decimal place per character: "2000" gives 2, 20, 200, 2000. There is no sign,
        // separator or range handling, so labels must hold only plain digits such as those
        // UpdateLevel writes.
        int result = 0;
        for (int i = 0; i < value.Length; i++) {
            char letter = value[i];
            result = 10 * result + (letter - '0');
        }
        return result;
    }
}
