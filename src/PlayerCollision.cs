/*
 * Ends the human player's run on a fatal trigger contact. While shielded it ignores trails, cycle
 * bodies and back colliders, and after the first fatal hit it ignores everything. Unless
 * RoundController's winAudio is set, it reports the death, crediting a computer that rammed it
 * unshielded, and counts the cause in GameManager's player stats. CleanUp then stops power-ups,
 * shows the explosion, pushes the rig back, stops it and destroys the cycle model.
 */
using UnityEngine;


public class PlayerCollision : GridPlayerComponent{
	[SerializeField]
	Transform player;
	[SerializeField]
	GameObject lightCycle;
	[SerializeField]
	GameObject explosion;
	public bool isInvincible = false;
	bool isDead = false;
	
	MovePlayer movePlayer;
	Powerups powerups;


	void Start() {
		// Both components sit on the player transform and are needed by CleanUp.
		movePlayer = player.GetComponent<MovePlayer>();
		powerups = player.GetComponent<Powerups>();
	}

	void OnTriggerEnter(Collider other){
		if ((isInvincible && (other.gameObject.CompareTag("TrailCollider") || other.gameObject.name == "CycleBody"
			|| other.gameObject.name == "BackCollider")) || isDead) {
			return;
		} else {
			isDead = true;
		}

		if (!RoundController.roundController.winAudio) {
			InformDeath(other);
			RecordDeathStats(other);
		}

		CleanUp();
	}

	void CleanUp() {
		powerups.StopAllCoroutines();
		powerups.enabled = false;

		explosion.transform.position = transform.position;
		explosion.SetActive(true);

		// Moves the rig 3 units back along its last travel direction before movement is switched
		// off. Only lightCycle is destroyed, so the player object stays.
		player.Translate(-movePlayer.vectorDirection * 3);
		movePlayer.enabled = false;

		Destroy(lightCycle);
	}

	public void RecordDeathStats(Collider other) {
		if (other.gameObject.CompareTag("TrailCollider")) {
			GameManager.gameManager.playerStats.trailDeaths++;

			Debug.Log(transform.tag + " was destroyed by " + other.transform.parent.tag + " trail at " + Time.time);

		} else if (other.gameObject.CompareTag("Wall")) {
			GameManager.gameManager.playerStats.wallDeaths++;

			Debug.Log(transform.tag + " hits " + other.transform.name + " Wall at " + Time.time);

		} else if (other.gameObject.name == "CycleBody") {
			// Another cycle body is expected to carry ComputerCollision, and its shield decides
			// between a head-on death and a shield death.
			if (!other.transform.GetComponent<ComputerCollision>().isInvincible) {
				GameManager.gameManager.playerStats.headonDeaths++;

				Debug.Log(transform.tag + " and " + other.transform.tag + " crashed into each other at " + Time.time);
			} else {
				GameManager.gameManager.playerStats.shieldDeaths++;

				Debug.Log(transform.tag + " was rammed into by " + other.transform.parent.tag + " at " + Time.time);
			}

		} else if (other.gameObject.name == "BackCollider") {
			GameManager.gameManager.playerStats.cutoffDeaths++;

			Debug.Log(transform.tag + " was cut off by " + other.transform.tag + " at " + Time.time);

		} else if (other.gameObject.name == "Disc") {
			GameManager.gameManager.playerStats.discDeaths++;

			Debug.Log(transform.tag + " was killed by " + other.transform.tag + "'s disc at " + Time.time);

		} else if (other.gameObject.name == "Bomb") {
			GameManager.gameManager.playerStats.bombDeaths++;

			Debug.Log(transform.tag + " was killed by " + other.transform.tag + "'s bomb at " + Time.time);

		} else {
			Debug.LogError("ERROR: " + transform.tag + "'s " + transform.name + " collided with " + other.transform.tag + "'s " + other.transform.name + " at " + Time.time);
		}
	}

	public void InformDeath(Collider other) {
		// An unshielded computer body gets QuickUpdate before this player's FullUpdate.
		if (other.gameObject.name == "CycleBody" && !other.transform.GetComponent<ComputerCollision>().isInvincible) {
			RoundController.roundController.QuickUpdate(other.transform.GetComponent<GridPlayerComponent>().thisPlayer.index);
		}

		RoundController.roundController.FullUpdate(thisPlayer.index);
	}
}
