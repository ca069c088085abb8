/*
 * Counts round wins for a two-player online match on the server and copies the resulting stats to
 * the client. Only one instance is kept across scene loads. UpdateRoundWins waits three seconds,
 * sends the playtime to every client, and records the result. After a third win it moves to the
 * win scene; otherwise it goes back to the network grid. Server stats are changed directly. Client
 * stats go through RpcUpdateClientStats, where index 0–4 means round win, round loss, draw, match
 * win or match loss from the client's side.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

public class NetworkMatchController : NetworkBehaviour {
	public static NetworkMatchController networkMatchController;

	[HideInInspector]
	public int serverRoundWins;
	[HideInInspector]
	public int clientRoundWins;		

	void Awake() {
		if (networkMatchController == null) {
			networkMatchController = this;
			DontDestroyOnLoad(networkMatchController);
		}
		else if (this != networkMatchController) {
			Destroy(gameObject);
		}
	}

	//deathIndex 0: client won, 1: server won, 2: draw
	public void UpdateRoundWins(int deathIndex) {
		StartCoroutine(UpdateRoundWinsCoroutine(deathIndex));
	}

	private IEnumerator UpdateRoundWinsCoroutine(int deathIndex) {
		// Nothing is recorded until three seconds after the death is reported.
		yield return new WaitForSeconds(3f);

		RpcPlayTime();

		// deathIndex 0 is a loss for the server and a win for the client, hence RPC index 0.
		if (deathIndex == 0) {
			GameManager.gameManager.onlineStats.roundLosses++;

			clientRoundWins++;
			RpcUpdateClientStats(0);
			
			if (clientRoundWins >= 3) {
				// Each side stores itself as matchWinner 0. The server stores 1 here, while index
				// 3 makes the client store 0.
				MatchController.matchController.matchWinner = 1;
				GameManager.gameManager.onlineStats.matchLosses++;
				RpcUpdateClientStats(3);

				MyNetworkManager.myNetworkManager.ToGridWin();
				// Skips the ToNetworkGrid call at the end.
				yield break;
			}
		}
		else if (deathIndex == 1){
			GameManager.gameManager.onlineStats.roundWins++;

			serverRoundWins++;
			RpcUpdateClientStats(1);
		
			if (serverRoundWins >= 3) {
				MatchController.matchController.matchWinner = 0;
				GameManager.gameManager.onlineStats.matchWins++;
				RpcUpdateClientStats(4);

				MyNetworkManager.myNetworkManager.ToGridWin();
				yield break;
			}
		}
		else if (deathIndex == 2) {
			GameManager.gameManager.onlineStats.roundDraws++;
			RpcUpdateClientStats(2);	
		}

		MyNetworkManager.myNetworkManager.ToNetworkGrid();
	}

   //add this round's playtime in minutes on every client
	[ClientRpc]
	private void RpcPlayTime () {
      GameManager.gameManager.onlineStats.playTime += Time.timeSinceLevelLoad / 60.0f;
	}

	//index 0: client won, 1: server won, 2: draw
	//if index is greater than 2 , update matchWinner
	[ClientRpc]
	private void RpcUpdateClientStats(int index) { // 0: win, 1: loss
		// The server has already updated its own stats, so it returns here instead of counting the
		// result twice.
		if (isServer) return;

		if (index == 0) {
			GameManager.gameManager.onlineStats.roundWins++;
		}
		else if (index == 1) {
			GameManager.gameManager.onlineStats.roundLosses++;
		}
		else if (index == 2) //draw
			GameManager.gameManager.onlineStats.roundDraws++;
		else if (index == 3) {//client won
			MatchController.matchController.matchWinner = 0;
			GameManager.gameManager.onlineStats.matchWins++;
		}
		else if (index == 4) {//server won
			MatchController.matchController.matchWinner = 1;
			GameManager.gameManager.onlineStats.matchLosses++;
		}
	}
}
