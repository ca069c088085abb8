/*
 * Runs the start of each online round and plays the win audio. On the server, Start sends two RPCs
 * 6.25 seconds apart. The first finds the player controllers, sets their colors and plays the
 * GridOnline audio. The second hides that audio, starts player movement and plays the grid music.
 * RpcStartRound2 relies on playersController and gridOnline, which RpcStartRound1 set on the same
 * client.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

public class NetworkRoundController : NetworkBehaviour {
	private NetworkPlayerController[] playersController;
	public static NetworkRoundController networkRoundController;
	
   private AudioSource gridOnline;
   [SerializeField]
	private float gridOnlineDelay = 1.0f;
   [SerializeField]
	private float gridMusicDelay = 0.30f;

   [SyncVar]
	[HideInInspector]
	public bool roundOver;
	
	void Start() {
		networkRoundController = this;
		
		if (isServer) StartCoroutine(StartRound());
	}	

	private IEnumerator StartRound() {
		RpcStartRound1();
		
		yield return new WaitForSeconds(6.25f);
		RpcStartRound2();
	}
	
	//Step 1 of 2: set colors and play the start audio
	[ClientRpc]
   private void RpcStartRound1() {
      // Cached so that RpcStartRound2 starts the same players.
      playersController = FindObjectsOfType(typeof(NetworkPlayerController)) as NetworkPlayerController[];

		//not enough players: reload the network grid
		if (playersController != null && playersController.Length < 2) {
			if (!isServer) playersController[0].ToNetworkGrid();
			else MyNetworkManager.myNetworkManager.ToNetworkGrid();
		}

      //set colors
      for (int i = 0; i < playersController.Length; i++) {
         playersController[i].transform.GetComponent<NetworkPlayerColors>().SetColors();
      }

      gridOnline = GameObject.Find("GridOnline").GetComponent<AudioSource>();
      gridOnline.PlayDelayed(gridOnlineDelay);
   }

	//Step 2 of 2: call player function to start movement
	[ClientRpc]
   private void RpcStartRound2() {
      gridOnline.gameObject.SetActive(false);

      for (int i = 0; i < playersController.Length; i++) {
         playersController[i].StartRound();
      }

      AudioSource gridMusic = GameObject.Find("GridMusic").GetComponent<AudioSource>();

      gridMusic.PlayDelayed(gridMusicDelay);
   }

   //plays the win audio on every client from its own point of view
   [ClientRpc]
   public void RpcPlayWinAudio(int deathIndex) {
		AudioSource winAudio = GameObject.Find("WinAudio").GetComponent<AudioSource>();
      int audioIndex = -1;

      // The server and draws use deathIndex as it is. On a client, 0 and 1 are swapped, so each
      // side plays the clip for its own result.
      if (isServer || deathIndex == 2) 
         audioIndex = deathIndex;
      else if (deathIndex == 0)
         audioIndex = 1;
      else if (deathIndex == 1)
         audioIndex = 0;

      winAudio.clip = GameColors.gameColors.networkAudioClips[audioIndex];
      winAudio.Play();
   }
}
