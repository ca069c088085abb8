using UnityEngine;

public class NetworkPlayerCollision : MonoBehaviour
{
	[SerializeField]
	private NetworkPlayerController networkPlayerController;
	[HideInInspector]
	public bool isInvincible;
	private bool isDead;


	void OnTriggerEnter(Collider other) 
	{		
		if (!networkPlayerController.isServer || (isInvincible && (other.gameObject.CompareTag("TrailCollider") 
			|| other.gameObject.name == "CycleBody" || other.gameObject.name == "BackCollider") || (other.gameObject.CompareTag("NetworkBomb") 
				&& (networkPlayerController.isLocalPlayer && other.GetComponent<NetworkBombController>().serverBomb
				|| !networkPlayerController.isLocalPlayer && !other.GetComponent<NetworkBombController>().serverBomb))))
		{			
			return;
		}

		if (!NetworkRoundController.networkRoundController.roundOver && !isDead)
		{			
			if (networkPlayerController.isLocalPlayer)
			{
				UpdateServerDeath(other);
			}
			else
			{
				UpdateServerKill(other);
			}
		}

		if (!NetworkRoundController.networkRoundController.roundOver)
		{
			NetworkRoundController.networkRoundController.roundOver = true;

			int deadPlayer;

			if (other.gameObject.name == "CycleBody" && !other.transform.GetComponent<NetworkPlayerCollision>().isInvincible)
			{
				deadPlayer = 2;
			}
			else if (networkPlayerController.isLocalPlayer)
			{
				deadPlayer = 0;
			}
			else
			{
				deadPlayer = 1;
			}
				
			NetworkRoundController.networkRoundController.RpcPlayWinAudio(deadPlayer);
			NetworkMatchController.networkMatchController.UpdateRoundWins(deadPlayer);
		}

		if (!isDead)
		{			
			isDead = true;
			networkPlayerController.RpcOnTriggerEnter();
		}
	}

	private void UpdateServerDeath(Collider other)
	{
		// Server died from colliding with the client's trail
		if (other.gameObject.CompareTag("TrailCollider"))
		{
			GameManager.gameManager.onlineStats.trailDeaths++;
			Debug.Log("Trail Death");

			if (other.transform.parent.name == "ClientTrailColliders")
			{
				networkPlayerController.RpcUpdateClientKillStats(0);
			}
		}
		// Server died from colliding with a wall
		else if (other.gameObject.CompareTag("Wall"))
		{
			GameManager.gameManager.onlineStats.wallDeaths++;
			Debug.Log("Wall Death");
		}
		// Server died from colliding with the client's light cycle body
		else if (other.gameObject.name == "CycleBody")
		{
			// Server died from head-on collision
			if (!other.transform.GetComponent<NetworkPlayerCollision>().isInvincible)
			{
				GameManager.gameManager.onlineStats.headonDeaths++;
				Debug.Log("Head-On Death");
			}
			// Server died from colliding with shield-protected client
			else
			{
				GameManager.gameManager.onlineStats.shieldDeaths++;
				Debug.Log("Shield Death");
				networkPlayerController.RpcUpdateClientKillStats(1);
			}
		}
		// Server died from colliding with the client's light cycle back bumper
		else if (other.gameObject.name == "BackCollider")
		{
			GameManager.gameManager.onlineStats.cutoffDeaths++;
			Debug.Log("Cut-Off Death");
			networkPlayerController.RpcUpdateClientKillStats(2);
		}
		// Server died from colliding with the client's disc
		else if (other.gameObject.CompareTag("NetworkDisc"))
		{
			GameManager.gameManager.onlineStats.discDeaths++;
			Debug.Log("Disc Death");
			networkPlayerController.RpcUpdateClientKillStats(3);
		}
		// Server died from colliding with the client's bomb
		else if (other.gameObject.CompareTag("NetworkBomb"))
		{
			GameManager.gameManager.onlineStats.bombDeaths++;
			Debug.Log("Bomb Death");
			networkPlayerController.RpcUpdateClientKillStats(4);
		}
		else
		{
			Debug.LogError("ERROR: " + transform.tag + "'s " + transform.name + " collided with " 
				+ other.transform.tag + "'s " + other.transform.name + " at " + Time.time);
		}
	}

	private void UpdateServerKill(Collider other)
	{
		// Client died from colliding with the server's trail
		if (other.gameObject.CompareTag("TrailCollider"))
		{
			networkPlayerController.RpcUpdateClientDeathStats(0);

			if (other.transform.parent.name == "ServerTrailColliders")
			{
				Debug.Log("Trail Kill");
				GameManager.gameManager.onlineStats.trailKills++;
				MatchController.matchController.trailKills++;
			}
		}
		// Client died from colliding with a wall
		else if (other.gameObject.CompareTag("Wall"))
		{
			networkPlayerController.RpcUpdateClientDeathStats(1);
		}
		// Client died from colliding with the server's light cycle body
		else if (other.gameObject.name == "CycleBody")
		{
			// Client died from head-on collision
			if (!other.transform.GetComponent<NetworkPlayerCollision>().isInvincible)
			{
				networkPlayerController.RpcUpdateClientDeathStats(2);
			}
			// Client died from colliding with shield-protected server
			else
			{
				networkPlayerController.RpcUpdateClientDeathStats(3);
				Debug.Log("Shield Kill");
				GameManager.gameManager.onlineStats.shieldKills++;
				MatchController.matchController.shieldKills++;
			}
		}
		// Client died from colliding with the server's light cycle back bumper
		else if (other.gameObject.name == "BackCollider")
		{
			networkPlayerController.RpcUpdateClientDeathStats(4);
			Debug.Log("Cutoff Kill");
			GameManager.gameManager.onlineStats.cutoffKills++;
			MatchController.matchController.cutoffKills++;
		}
		// Client died from colliding with the server's disc
		else if (other.gameObject.CompareTag("NetworkDisc"))
		{
			networkPlayerController.RpcUpdateClientDeathStats(5);
			Debug.Log("Disc Kill");
			GameManager.gameManager.onlineStats.discKills++;
			MatchController.matchController.discKills++;
		}
		// Client died from colliding with the server's bomb
		else if (other.gameObject.CompareTag("NetworkBomb"))
		{
			networkPlayerController.RpcUpdateClientDeathStats(6);
			Debug.Log("Bomb Kill");
			GameManager.gameManager.onlineStats.bombKills++;
			MatchController.matchController.bombKills++;
		}
		else
		{
			Debug.LogError("ERROR: " + transform.tag + "'s " + transform.name + " collided with " 
				+ other.transform.tag + "'s " + other.transform.name + " at " + Time.time);
		}
	}
}
