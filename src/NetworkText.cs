/*
 * Shows a disconnection notice on this label unless the network manager flags the main menu,
 * then flags it, so the notice shows once; otherwise the label keeps its text.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using VRStandardAssets.Menu;
using VRStandardAssets.Utils;

public class NetworkText : MonoBehaviour {
    void Start() {
        Text text = GetComponent<Text>();
        if (!MyNetworkManager.myNetworkManager.mainMenu) {
            text.text = "Disconnected from match";
            MyNetworkManager.myNetworkManager.mainMenu = true;
        }
    }
}
