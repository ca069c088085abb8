/*
 * Handles the in-app purchases of two items through the Oculus Platform IAP API: a 1000-credit
 * pack and an unlock-all bundle. On first load, outside debug mode, Start asks the platform for
 * the viewer's existing purchases and grants them in GetViewerPurchasesCallback. Start then hides
 * the canvas. A menu tap calls UpdateSelection, which stores the choice and opens the dialog.
 * PurchaseIAP then starts checkout, or grants the item directly in debug mode, and
 * LaunchCheckoutFlowCallback grants the item and reports the result in networkText. Unlocking
 * writes into GameManager's colorsPurchased and powerupUpgrades arrays, and OnEnable reads those
 * same arrays back to set the icon state.
 */
using UnityEngine;
using UnityEngine.UI;

using Oculus.Platform;
using Oculus.Platform.Models;

using VRStandardAssets.Menu;

public class IAPCanvasController : MonoBehaviour {
   /// <summary>
   /// Set in Awake to the instance that woke most recently; other scripts reach the controller
   /// through it.
   /// </summary>
   public static IAPCanvasController iapCanvasController;

   /// <summary>
   /// 0 means credits and 1 means unlock all. UpdateSelection sets it, and it is read both when
   /// checkout starts and when its callback arrives, so it decides what the callback grants.
   /// </summary>
   private int currentSelected;
   /// <summary>
   /// When true, purchases are granted locally without contacting the platform, and stored
   /// purchases are never retrieved.
   /// </summary>
   [SerializeField]
   private bool isDebug;

   [SerializeField]
   private Transform unlockAllIcon;

   [SerializeField]
   private GameObject purchaseDialog;
   [SerializeField]
   private Text networkText;

   /// <summary>
   /// True only when every color is purchased and every powerup upgrade is at level 3; while true,
   /// UpdateSelection ignores the unlock-all choice.
   /// </summary>
   private bool unlockedAll;

   void Awake () {
      iapCanvasController = this;   
   }

   void Start () {
      if (GameManager.gameManager.firstLoad && !isDebug)
         RetrievePurchases();

      // Start issues the purchase request and then deactivates the canvas, so the canvas starts
      // hidden; OnEnable checks the unlock state again each time it is shown.
      this.gameObject.SetActive(false);
   }

   //make sure that unlockAll is still disabled/enabled
   void OnEnable () {
      // Starts true and is cleared by the first locked item found. For example, one color flag
      // still false, or one upgrade at 2, makes it false.
      unlockedAll = true;

      for (int i = 0; i < GameManager.gameManager.colorsPurchased.Length; i++) {
         for (int j = 0; j < GameManager.gameManager.colorsPurchased[i].boolArray.Length; j++) {
            if (!GameManager.gameManager.colorsPurchased[i].boolArray[j]) {
               unlockedAll = false;
               break;
            }
         }
      }

      for (int i = 0; i < GameManager.gameManager.powerupUpgrades.Length; i++) {
         for (int j = 0; j < GameManager.gameManager.powerupUpgrades[i].intArray.Length; j++) {
            // The !unlockedAll term stops the powerup loop early once the color check has already
            // failed.
            if (GameManager.gameManager.powerupUpgrades[i].intArray[j] != 3 || !unlockedAll) {
               unlockedAll = false;
               break;
            }
         }
      }

      // Only changes the icon; no saved data is written here.
      if (unlockedAll)
         UnlockAll();
   }

   private void RetrievePurchases () {
      Debug.Log("Retrieve Purchases called");

      // The result is handled later in GetViewerPurchasesCallback.
      IAP.GetViewerPurchases().OnComplete(GetViewerPurchasesCallback);
   }

   private void GetViewerPurchasesCallback (Message msg) {
      if (!msg.IsError)
      {
         PurchaseList purchaseList = msg.GetPurchaseList();
         foreach (Purchase purchase in purchaseList)
         {
            Debug.Log("Purchase " + purchase.Sku + " is owned by user.");

            // Each owned purchase is granted again here: a CREDITS entry adds 1000 credits, and an
            // UNLOCKALL entry reapplies the unlock and saves.
            if (purchase.Sku == "CREDITS") 
               CreditsCanvasController.creditsCanvasController.ChangeCredits(1000);
            else if (purchase.Sku == "UNLOCKALL") 
               PurchaseUnlockAll();
         }
      }
      else
      {
         Error err = msg.GetError();
         Debug.Log("GetViewerPurchasesCallback Error code: " + err.Code + " http: " +
                err.HttpCode + " msg: " + err.Message);
      }
   }

   //selection 0: credits, 1: unlock all
   public void UpdateSelection (int selection) {
      // A tap on unlock all is ignored once everything is unlocked, so the dialog never opens for
      // it.
      if (selection == 1 && unlockedAll)
         return;

      currentSelected = selection;
      purchaseDialog.gameObject.SetActive(true);
   }

   /// <summary>
   /// In debug mode the item is granted at once and the dialog closes. Otherwise the dialog stays
   /// open until LaunchCheckoutFlowCallback closes it.
   /// </summary>
   public void PurchaseIAP () {
      if (currentSelected == 0) {
         if (isDebug) {
            CreditsCanvasController.creditsCanvasController.ChangeCredits(1000);
            purchaseDialog.gameObject.SetActive(false);
         }
         else {
            IAP.LaunchCheckoutFlow("CREDITS").OnComplete(LaunchCheckoutFlowCallback);
            networkText.text = "Purchasing CREDITS...";
         }
      }
      else if (currentSelected == 1) {
         if (isDebug) {
            PurchaseUnlockAll();
            purchaseDialog.gameObject.SetActive(false);
         }
         else {
            IAP.LaunchCheckoutFlow("UNLOCKALL").OnComplete(LaunchCheckoutFlowCallback);
            networkText.text = "Purchasing UNLOCK ALL...";
         }
      }
      else {
         Debug.LogError("IAPCanvasController currentSelected not identified: " + currentSelected);
      }
   }

   /// <summary>
   /// Sets every color flag to true and every upgrade to 3, the value OnEnable treats as fully
   /// upgraded. It then updates the icon and saves.
   /// </summary>
   private void PurchaseUnlockAll () {
      //unlock customizable parts
      for (int i = 0; i < GameManager.gameManager.colorsPurchased.Length; i++) {
         for (int j = 0; j < GameManager.gameManager.colorsPurchased[i].boolArray.Length; j++) {
            GameManager.gameManager.colorsPurchased[i].boolArray[j] = true;
         }
      }

      //unlock powerup upgrates
      for (int i = 0; i < GameManager.gameManager.powerupUpgrades.Length; i++) {
         for (int j = 0; j < GameManager.gameManager.powerupUpgrades[i].intArray.Length; j++) {
            GameManager.gameManager.powerupUpgrades[i].intArray[j] = 3;
         }
      }

      UnlockAll();
      GameManager.gameManager.Save();
   }

   /// <summary>
   /// Shows the icon in plain white and disables its animation and collider, so it can no longer be
   /// selected.
   /// </summary>
   private void UnlockAll () {
      unlockAllIcon.GetComponent<Image>().color = Color.white; 
      unlockAllIcon.GetComponent<MenuItemAnimation>().enabled = false;
      unlockAllIcon.GetComponent<BoxCollider>().enabled = false;
   }

   /// <summary>
   /// Chooses what to grant from currentSelected, not from the SKU that was purchased.
   /// </summary>
   void LaunchCheckoutFlowCallback(Message msg) {
      if(!msg.IsError) {
         Purchase purchase = msg.GetPurchase();
         Debug.Log("User purchased " + purchase.Sku + ".");
         
         if (currentSelected == 0) {
            CreditsCanvasController.creditsCanvasController.ChangeCredits(1000);
            networkText.text = "CREDITS purchased";
         }
         else if (currentSelected == 1) {
            PurchaseUnlockAll();
            networkText.text = "UNLOCK ALL purchased";
         }
         else {
            Debug.LogError("IAPCanvasController currentSelected not identified: " + currentSelected);
         }
      }
      else {
         Error err = msg.GetError();

         Debug.Log("LaunchCheckoutFlowCallback Error code: " + err.Code + " http: " +
          err.HttpCode + " msg: " + err.Message);

         networkText.text = "Purchase unsuccessful. Please try again later";
      }

      // Closes the dialog whether the purchase succeeded or failed.
      purchaseDialog.gameObject.SetActive(false);
   }
}
