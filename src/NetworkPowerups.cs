/*
 * Turns the local player's swipes into four networked power-ups: left boost, down shield, up disc
 * and right bomb. A use needs stock in GameManager.powerups, a per-round count left from the
 * number Start reads from each powerup's third upgrade level, and no running three-second
 * cooldown; it then spends one of each and adds one to the match's tally. Effects reach every copy
 * by one route: a client sends a Command that runs on the server, and the server fires a ClientRpc
 * that runs on each client, while a server skips the Command. Disc and bomb copies are made and
 * spawned on the server.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using VRStandardAssets.Utils;

public class NetworkPowerups : NetworkBehaviour {
    [SerializeField] private VRInput vrInput = null;
    [SerializeField] private NetworkMovePlayer networkMovePlayer = null;
    [SerializeField] private ParticleSystem boostParticles = null;
    [SerializeField] private AudioSource boostAudio = null;
    [SerializeField] private NetworkPlayerCollision networkPlayerCollision = null;
    [SerializeField] private MeshRenderer cycleBody = null;
    [SerializeField] private MeshRenderer trail = null;
    [SerializeField] private ParticleSystem shieldParticles = null;
    [SerializeField] private AudioSource shieldAudio = null;
    [SerializeField] private GameObject disc = null;
    [SerializeField] private NetworkPlayerColors networkPlayerColors = null;
    [SerializeField] private Transform discThrowRight = null;
    [SerializeField] private AudioSource discAudio = null;
    [SerializeField] private GameObject bomb = null;
    [SerializeField] private AudioSource bombAudio = null;
    private AudioSource errorAudio;

    /// <summary>
    /// Both are indexed by powerup, 0 boost to 3 bomb, matching the swipe mapping.
    /// </summary>
    int[] powerupsQuantity;
    bool[] powerupsInUse;

    private void Start() {
        // Looked up by name in the loaded scene; OnEnable, which runs before Start, uses only the
        // serialized vrInput.
        errorAudio = GameObject.Find("ErrorAudio").GetComponent<AudioSource>();

        powerupsQuantity = new int[GameManager.gameManager.powerups.Length];
        powerupsInUse = new bool[GameManager.gameManager.powerups.Length];

        for(int i = 0; i < powerupsQuantity.Length; i++) {
            // Uses per round come from the upgrade's third entry: level 2 gives two uses.
            powerupsQuantity[i] = GameManager.gameManager.powerupUpgrades[i].intArray[2];
        }
    }

    private void OnEnable() {
        // Subscribing here and unsubscribing in OnDisable keeps one handler per enabled object.
        vrInput.OnSwipe += HandleSwipe;
    }

    private void OnDisable() {
        vrInput.OnSwipe -= HandleSwipe;
    }

    private void HandleSwipe(VRInput.SwipeDirection swipeDirection) {
        // Copies of other players return at once, so a swipe acts only through the owner's object.
        if(!isLocalPlayer)
            return;
        switch (swipeDirection) {
            case VRInput.SwipeDirection.LEFT:
                CheckInventory(0);
                break;
            case VRInput.SwipeDirection.DOWN:
                CheckInventory(1);
                break;
            case VRInput.SwipeDirection.UP:
                CheckInventory(2);
                break;
            case VRInput.SwipeDirection.RIGHT:
                CheckInventory(3);
                break;
        }
    }

    void CheckInventory(int index) {
        // Any failing check plays the error sound and spends nothing: with 3 in stock and 2 uses
        // left but the cooldown running, the swipe is refused.
        if(GameManager.gameManager.powerups[index] == 0 || powerupsQuantity[index] == 0 || powerupsInUse[index]) {
            errorAudio.Play();
            return;
        }

        switch(index) {
            case 0:
                StartCoroutine(Boost());
                // The cooldown runs beside the effect and does not depend on its duration.
                StartCoroutine(Timer(index));
                break;
            case 1:
                StartCoroutine(Shield());
                StartCoroutine(Timer(index));
                break;
            case 2:
                Disc();
                StartCoroutine(Timer(index));
                break;
            case 3:
                Bomb();
                StartCoroutine(Timer(index));
                break;
        }

        // Stock, match tally and round count fall only after the effect has started.
        GameManager.gameManager.powerups[index]--;
        MatchController.matchController.powerupsUsed[index]++;

        powerupsQuantity[index]--;
    }

    #region Power-ups

    IEnumerator Boost() {
        Debug.Log("Boost enabled");
        GameManager.gameManager.onlineStats.powerupBoost++;

        // A boost level of 1 multiplies baseSpeed by 1 + 0.5 × 1 = 1.5, so a speed of 10 becomes
        // 15.
        if(isServer)
            RpcStartBoost(GameManager.gameManager.powerupUpgrades[0].intArray[0]);
        else
            CmdStartBoost(GameManager.gameManager.powerupUpgrades[0].intArray[0]);

        // The wait is the boost's second level in seconds; the stop sends the first level again,
        // so the division undoes the multiply.
        yield return new WaitForSeconds(GameManager.gameManager.powerupUpgrades[0].intArray[1]);

        if(isServer)
            RpcStopBoost(GameManager.gameManager.powerupUpgrades[0].intArray[0]);
        else
            CmdStopBoost(GameManager.gameManager.powerupUpgrades[0].intArray[0]);
        Debug.Log("Boost disabled");
    }

    IEnumerator Shield() {
        Debug.Log("Shield enabled");
        GameManager.gameManager.onlineStats.powerupShield++;

        // The shield sends its second upgrade level as the invisibility argument and waits its
        // first level in seconds.
        if(isServer)
            RpcStartShield(GameManager.gameManager.powerupUpgrades[1].intArray[1]);
        else
            CmdStartShield(GameManager.gameManager.powerupUpgrades[1].intArray[1]);

        yield return new WaitForSeconds(GameManager.gameManager.powerupUpgrades[1].intArray[0]);

        if(isServer)
            RpcStopShield(GameManager.gameManager.powerupUpgrades[1].intArray[1]);
        else
            CmdStopShield(GameManager.gameManager.powerupUpgrades[1].intArray[1]);
        Debug.Log("Shield disabled");
    }

    void Disc() {
        Debug.Log("Throw Disc");
        GameManager.gameManager.onlineStats.powerupDisc++;

        // Colours travel as ints; disc speed is 1 + 0.33 × level, so level 3 gives 1.99, and the
        // trail count is (level − 1) × 2, giving 0, 2 and 4.
        if(isServer)
            StartDiscRpc(networkMovePlayer.forwardDirection, (int) networkPlayerColors.thisPlayer.bodyColor, (int) networkPlayerColors.thisPlayer.emissionColor, 1 + (GameManager.gameManager.powerupUpgrades[2].intArray[0] * 0.33f), (GameManager.gameManager.powerupUpgrades[2].intArray[1] - 1) * 2);
        else
            CmdStartDisc(networkMovePlayer.forwardDirection, (int) networkPlayerColors.thisPlayer.bodyColor, (int) networkPlayerColors.thisPlayer.emissionColor, 1 + (GameManager.gameManager.powerupUpgrades[2].intArray[0] * 0.33f), (GameManager.gameManager.powerupUpgrades[2].intArray[1] - 1) * 2);
    }

    void Bomb() {
        Debug.Log("Bomb enabled");
        GameManager.gameManager.onlineStats.powerupBomb++;

        // The bomb scale is 2 plus the second level, so level 1 gives 3, the time is the first
        // level, and serverBomb is true only when the server drops its own bomb.
        if(isServer)
            StartBombRpc(2 + GameManager.gameManager.powerupUpgrades[3].intArray[1], GameManager.gameManager.powerupUpgrades[3].intArray[0], true);
        else
            CmdStartBomb(2 + GameManager.gameManager.powerupUpgrades[3].intArray[1], GameManager.gameManager.powerupUpgrades[3].intArray[0], false);
    }
    #endregion

    /// <summary>
    /// Holds the powerup in use for three seconds, whatever its effect length.
    /// </summary>
    private IEnumerator Timer(int index) {
        powerupsInUse[index] = true;
        yield return new WaitForSeconds(3);
        powerupsInUse[index] = false;
    }

    #region BoostMethods
    /// <summary>
    /// Runs on the server when a client boosts; the plain method in between only forwards to the
    /// ClientRpc.
    /// </summary>
    [Command] void CmdStartBoost(float speedUpgrade) {
        StartBoostRpc(speedUpgrade);
    }
    void StartBoostRpc(float speedUpgrade) {
        RpcStartBoost(speedUpgrade);
    }
    [ClientRpc] void RpcStartBoost(float speedUpgrade) {
        networkMovePlayer.baseSpeed = networkMovePlayer.baseSpeed * (1 + (0.5f * speedUpgrade));
        boostAudio.Play();
        boostParticles.Play();
    }
    #endregion

    #region ShieldMethods
    [Command] void CmdStartShield(int invisibilityUpgrade) {
        StartShieldRpc(invisibilityUpgrade);
    }

    void StartShieldRpc(int invisibilityUpgrade) {
        RpcStartShield(invisibilityUpgrade);
    }

    /// <summary>
    /// Level 1 only makes the cycle invincible, 2 also hides the body, 3 hides body and trail.
    /// </summary>
    [ClientRpc] void RpcStartShield(int invisibilityUpgrade) {
        networkPlayerCollision.isInvincible = true;
        shieldAudio.Play();
        shieldParticles.Play();
        if(invisibilityUpgrade >= 2)
            cycleBody.enabled = false;
        if(invisibilityUpgrade == 3)
            trail.enabled = false;
    }
    #endregion

    #region DiscMethods
    [Command] void CmdStartDisc(Vector3 direction, int bodyColor, int emissionColor, float speedUpgrade, int totalCollisions) {
        StartDiscRpc(direction, bodyColor, emissionColor, speedUpgrade, totalCollisions);
    }

    void StartDiscRpc(Vector3 direction, int bodyColor, int emissionColor, float speedUpgrade, int totalCollisions) {
        // Runs only on the server, reached directly or through CmdStartDisc; the clone starts at
        // the throw point with no rotation and its fields are filled before NetworkServer.Spawn.
        GameObject discClone = Instantiate(disc, discThrowRight.position, Quaternion.identity);
        NetworkMoveDisc discNetwork = discClone.GetComponent < NetworkMoveDisc > ();
        discNetwork.direction = direction;
        discNetwork.bodyColor = bodyColor;
        discNetwork.emissionColor = emissionColor;
        discNetwork.speedUpgrade = speedUpgrade;
        discNetwork.totalCollisions = totalCollisions;
        NetworkServer.Spawn(discClone);

        // Only the throw sound goes to the clients as an RPC.
        RpcStartDisc();
    }

    [ClientRpc] void RpcStartDisc() {
        discAudio.Play();
    }
    #endregion

    #region BombMethods
    [Command] void CmdStartBomb(float scale, float time, bool serverBomb) {
        StartBombRpc(scale, time, serverBomb);
    }

    void StartBombRpc(float scale, float time, bool serverBomb) {
        // The bomb is dropped at this object's own position.
        GameObject bombClone = Instantiate(bomb, transform.position, Quaternion.identity);
        NetworkBombController bombNetwork = bombClone.GetComponent<NetworkBombController>();
        bombNetwork.serverBomb = serverBomb;
        bombNetwork.scale = scale;
        bombNetwork.time = time;
        NetworkServer.Spawn(bombClone);

        RpcStartBomb();
    }

    [ClientRpc] void RpcStartBomb() {
        bombAudio.Play();
    }
    #endregion

    #region BoostMethods
    [Command] void CmdStopBoost(float speedUpgrade) {
        StopBoostRpc(speedUpgrade);
    }

    void StopBoostRpc(float speedUpgrade) {
        RpcStopBoost(speedUpgrade);
    }

    /// <summary>
    /// Dividing by the same factor restores the speed: 15 / 1.5 = 10.
    /// </summary>
    [ClientRpc] void RpcStopBoost(float speedUpgrade) {
        networkMovePlayer.baseSpeed = networkMovePlayer.baseSpeed / (1 + (0.5f * speedUpgrade));
        boostAudio.Stop();
        boostParticles.Stop();
    }
    #endregion

    #region ShieldMethods
    [Command] void CmdStopShield(int invisibilityUpgrade) {
        StopShieldRpc(invisibilityUpgrade);
    }

    void StopShieldRpc(int invisibilityUpgrade) {
        RpcStopShield(invisibilityUpgrade);
    }

    /// <summary>
    /// Reverses the start with the same thresholds, bringing back the body at 2 and the trail at 3.
    /// </summary>
    [ClientRpc] void RpcStopShield(int invisibilityUpgrade) {
        shieldAudio.Stop();
        shieldParticles.Stop();
        networkPlayerCollision.isInvincible = false;
        if(invisibilityUpgrade >= 2)
            cycleBody.enabled = true;
        if(invisibilityUpgrade == 3)
            trail.enabled = true;
    }
    #endregion
}
