/*
 * On the server only, each player object sends its round-win count to clients through RpcSetStars:
 * the local player sends serverRoundWins, the other sends clientRoundWins.
 */
using UnityEngine;

public class NetworkActivateStars : MonoBehaviour
{
	[SerializeField]
	private NetworkPlayerController networkPlayerController;

	void Start()
	{
		if (!networkPlayerController.isServer)
		{
			return;
		}

		int roundWins;

		if (networkPlayerController.isLocalPlayer)
		{
			roundWins = NetworkMatchController.networkMatchController.serverRoundWins;
		}
		else
		{
			roundWins = NetworkMatchController.networkMatchController.clientRoundWins;
		}
	
		networkPlayerController.RpcSetStars(roundWins);
	}
}
