/*
 * Drives a networked player's local view and relays server events to clients. When the local
 * player starts, it enables the camera, swaps in the player mesh, hands its UVs to the texture
 * atlas, shows the HUD with powerup counts from GameManager and lays out three win stars.
 * StartRound later turns on movement, powerups, trail and stars and hides the HUD. Server-sent
 * ClientRpcs reveal win stars, play the crash, and bump kill or death counters, while
 * ToNetworkGrid forwards a Command to the server's network manager.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class NetworkPlayerController : NetworkBehaviour
{
    /// Visual elements to enable the player and their HUD ///
    [SerializeField] private GameObject cameraContainer;
    [SerializeField] private MeshFilter meshFilter;
    [SerializeField] private Mesh playerMesh;
    [SerializeField] private NetworkPlayerColors networkPlayerColors;
    [SerializeField] private TextureAtlas cycleBodyTextureAtlas;
    [SerializeField] private GameObject hudCanvas;
    [SerializeField] private Text[] powerupsValues;
    [SerializeField] private Transform[] starTransforms;

    /// Enable scripts to connect to server and move player about the grid ///
    [SerializeField] private NetworkMovePlayer networkMovePlayer;
    [SerializeField] private NetworkPlayerCollision networkPlayerCollision;
    [SerializeField] private NetworkPowerups networkPowerups;

    /// Enable player's visual elements ///
    [SerializeField] private GameObject stars;
    [SerializeField] private GameObject trail;
    [SerializeField] private GameObject lightCycle;
    [SerializeField] private GameObject explosion;


    public override void OnStartLocalPlayer()
    {
        if (!isLocalPlayer) return;

        base.OnStartLocalPlayer();
        Debug.Log("OnStartLocalPlayer called");
        Debug.Log("isLocalPlayer: " + isLocalPlayer + ", isServer: " + isServer);

        // Enable player's camera
        cameraContainer.SetActive(true);

        // Enable player's cycle and body texture
        meshFilter.mesh = playerMesh;
        // Reads the UVs after the mesh swap, so the atlas starts from the player mesh's
        // coordinates rather than the previous mesh's.
        cycleBodyTextureAtlas.startUV = meshFilter.mesh.uv;

        // Update HUD elements
        hudCanvas.SetActive(true);
        // Label i shows GameManager's powerup count i, so a count of 3 reads "x 3"; the powerups
        // collection must have at least as many entries as there are labels.
        for (int i = 0; i < powerupsValues.Length; i++) powerupsValues[i].text = "x " + GameManager.gameManager.powerups[i];

        for (int i = 0; i < starTransforms.Length; i++) starTransforms[i].localScale = new Vector3(0.05f, 0.05f, 0.05f);
        // Places the three stars 0.2 apart in a row above the cycle; at least three star
        // transforms must be assigned.
        starTransforms[0].localPosition = new Vector3(-0.2f, 1f, 0.5f);
        starTransforms[1].localPosition = new Vector3(0f, 1f, 0.5f);
        starTransforms[2].localPosition = new Vector3(0.2f, 1f, 0.5f);
    }

    /// <summary>
    /// Switches the player from the pre-round HUD to live play by enabling movement, powerups and
    /// round visuals together.
    /// </summary>
    public void StartRound()
    {
        networkMovePlayer.enabled = true;
        networkPowerups.enabled = true;
        trail.SetActive(true);
        stars.SetActive(true);
        hudCanvas.SetActive(false);
    }

    [ClientRpc]
    public void RpcSetStars(int playerWins)
    {
        // The checks are cumulative, so 2 wins shows stars 0 and 1, anything above 3 shows all
        // three, and 0 or less shows none; stars already shown are never hidden here.
        if (playerWins >= 1) starTransforms[0].gameObject.SetActive(true);
        if (playerWins >= 2) starTransforms[1].gameObject.SetActive(true);
        if (playerWins >= 3) starTransforms[2].gameObject.SetActive(true);
    }

    #region Remote Client Visual Elements Functions
    // Disables movement and trail generation
    // Set explosion position to current position and enables it
    [ClientRpc]
    public void RpcOnTriggerEnter()
    {
        // Stops running powerup coroutines before disabling the component so none continue after
        // the crash.
        networkPowerups.StopAllCoroutines();
        networkPowerups.enabled = false;
        explosion.transform.position = transform.position;
        explosion.SetActive(true);
        // The explosion is placed first at the impact point, then the cycle is pushed back 3 units
        // against its travel direction, which must be read before movement is disabled.
        transform.Translate(-networkMovePlayer.vectorDirection * 3f);
        networkMovePlayer.enabled = false;
        lightCycle.SetActive(false);
    }
    #endregion

    [ClientRpc]
    public void RpcUpdateClientKillStats(int index)
    {
        // The host returns early, so only remote clients count the kill here.
        if (isServer) return;

        // Kill codes: 0 trail, 1 shield, 2 cutoff, 3 disc, 4 bomb; any other value changes
        // nothing. Each kill updates both the online totals and the current match.
        if (index == 0)
        {
            Debug.Log("Trail Kill");
            GameManager.gameManager.onlineStats.trailKills++;
            MatchController.matchController.trailKills++;
        }
        else if (index == 1)
        {
            Debug.Log("Shield Kill");
            GameManager.gameManager.onlineStats.shieldKills++;
            MatchController.matchController.shieldKills++;
        }
        else if (index == 2)
        {
            Debug.Log("Cutoff Kill");
            GameManager.gameManager.onlineStats.cutoffKills++;
            MatchController.matchController.cutoffKills++;
        }
        else if (index == 3)
        {
            Debug.Log("Disc Kill");
            GameManager.gameManager.onlineStats.discKills++;
            MatchController.matchController.discKills++;
        }
        else if (index == 4)
        {
            Debug.Log("Bomb Kill");
            GameManager.gameManager.onlineStats.bombKills++;
            MatchController.matchController.bombKills++;
        }
    }

    [ClientRpc]
    public void RpcUpdateClientDeathStats(int index)
    {
        if (isServer) return;

        // Death codes differ from kill codes: 0 trail, 1 wall, 2 head-on, 3 shield, 4 cutoff, 5
        // disc, 6 bomb; other values are ignored, and only online totals change.
        if (index == 0)
        {
            GameManager.gameManager.onlineStats.trailDeaths++;
            Debug.Log("Trail Death");
        }
        else if (index == 1)
        {
            GameManager.gameManager.onlineStats.wallDeaths++;
            Debug.Log("Wall Death");
        }
        else if (index == 2)
        {
            GameManager.gameManager.onlineStats.headonDeaths++;
            Debug.Log("Head-On Death");
        }
        else if (index == 3)
        {
            GameManager.gameManager.onlineStats.shieldDeaths++;
            Debug.Log("Shield Death");
        }
        else if (index == 4)
        {
            GameManager.gameManager.onlineStats.cutoffDeaths++;
            Debug.Log("Cut-Off Death");
        }
        else if (index == 5)
        {
            GameManager.gameManager.onlineStats.discDeaths++;
            Debug.Log("Disc Death");
        }
        else if (index == 6)
        {
            GameManager.gameManager.onlineStats.bombDeaths++;
            Debug.Log("Bomb Death");
        }
    }

    public void ToNetworkGrid()
	{
        // Sends the request to the server as a Command, so the call has to come from the client
        // that owns this player.
        CmdToNetworkGrid();
	}

    [Command]
    private void CmdToNetworkGrid()
    {
        MyNetworkManager.myNetworkManager.ToNetworkGrid();
    }
}
