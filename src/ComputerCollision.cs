/*
 * Handles a computer cycle's death when its trigger touches something. It ignores repeat hits and,
 * while shielded, trails, then marks itself dead. Unless RoundController's winAudio is already
 * set, it credits Player 1's stats and reports the death to RoundController. RecordDeathStats
 * sorts the cause by the other collider's tag or name, and InformDeath tells RoundController which
 * players to update. CleanUp then moves the explosion to the cycle and destroys the player object.
 */
using UnityEngine;


public class ComputerCollision : GridPlayerComponent{
	[SerializeField]
	Transform player;
	[SerializeField]
	Transform trailColliderParent;
	[SerializeField]
	GameObject explosion;
	public bool isInvincible = false;
	bool isDead = false;

	
	void OnTriggerEnter(Collider other){
		// The shield only ignores trail colliders, so walls, discs, bombs and bodies still kill.
		// isDead is set before anything else so a second trigger in the same or a later frame
		// cannot score or report the death twice.
		if ((isInvincible && other.gameObject.CompareTag("TrailCollider")) || isDead) {
			return;
		} else {
			isDead = true;
		}

		if (!RoundController.roundController.winAudio) {
			RecordDeathStats(other);
			InformDeath(other);
		}

		CleanUp();
	}

	void CleanUp() {
		if (RoundController.roundController.winAudio == null) {
			// Puts every trail collider child on layer 0, Unity's Default layer, so layer masks
			// that target their old layer stop matching them.
			for (int i=0; i<trailColliderParent.childCount; i++) {
				trailColliderParent.GetChild(i).gameObject.layer = 0;
			}
		}

		explosion.transform.position = transform.position;
		explosion.SetActive(true);
		Destroy(player.gameObject);
	}

	public void RecordDeathStats(Collider other) {
		// Only kills by Player 1 change the score and the GameManager and MatchController
		// counters; kills between computers are only logged. The trail branch reads the tag of the
		// trail's parent, while the other branches read the killer object's own tag.
		if (other.gameObject.CompareTag("TrailCollider")) {
			if (other.transform.parent.CompareTag("Player1")) {
				Debug.Log("Player 1 Trail Kill");

				PlayerController.playerController.UpdateScore("+1 Trail Kills");
				GameManager.gameManager.playerStats.trailKills++;
				MatchController.matchController.trailKills++;
			}

			Debug.Log(transform.tag + " was destroyed by " + other.transform.parent.tag + " trail at " + Time.time);

		} else if (other.gameObject.name == "BackCollider") {
			if (other.transform.CompareTag("Player1")) {
				Debug.Log("Player 1 Cut-off Kill");

				PlayerController.playerController.UpdateScore("+1 Cut-off Kills");
				GameManager.gameManager.playerStats.cutoffKills++;
				MatchController.matchController.cutoffKills++;
			}

			Debug.Log(transform.tag + " was cut off by " + other.transform.tag + " at " + Time.time);

		} else if (other.gameObject.name == "Disc") {
			if (other.gameObject.CompareTag("Player1")) {
				Debug.Log("Player 1 Disc Kill");

				PlayerController.playerController.UpdateScore("+1 Disc Kills");
				GameManager.gameManager.playerStats.discKills++;
				MatchController.matchController.discKills++;
			}
									
			Debug.Log(transform.tag + " was killed by " + other.transform.tag + "'s disc at " + Time.time);


		} else if (other.gameObject.name == "Bomb") {
			if (other.gameObject.CompareTag("Player1")) {
				Debug.Log("Player 1 Bomb Kill");

				PlayerController.playerController.UpdateScore("+1 Bomb Kills");
				GameManager.gameManager.playerStats.bombKills++;
				MatchController.matchController.bombKills++;
			}
									
			Debug.Log(transform.tag + " was killed by " + other.transform.tag + "'s bomb at " + Time.time);


		} else if (other.gameObject.name == "CycleBody") {
			// A shield kill needs Player 1's body with its PlayerCollision invincible; the head-on
			// log after this block runs either way.
			if (other.gameObject.CompareTag("Player1") && other.transform.GetComponent<PlayerCollision>().isInvincible) {
					Debug.Log("Player 1 Shield Kill");

				PlayerController.playerController.UpdateScore("+1 Shield Kills");
				GameManager.gameManager.playerStats.shieldKills++;
				MatchController.matchController.shieldKills++;
		
				Debug.Log(transform.tag + " was rammed into by " + other.transform.parent.tag + " at " + Time.time);
			}

			Debug.Log(transform.tag + " and " + other.transform.tag + " crashed into each other at " + Time.time);

		} else if (other.gameObject.CompareTag("Wall")) {
			Debug.Log(transform.tag + " hits " + other.transform.name + " Wall at " + Time.time);

		} else {
			Debug.LogError("ERROR: " + transform.tag + "'s " + transform.name + " collided with " + other.transform.tag + "'s " + other.transform.name + " at " + Time.time);
		}
	}

	public void InformDeath(Collider other) {
		RoundController.roundController.FullUpdate(thisPlayer.index);

		// After FullUpdate, a non-Player1 body with its shield up ends the report. The Player1 tag
		// test comes first, so GetComponent<ComputerCollision> is only read on computer bodies.
		if (other.gameObject.name == "CycleBody" && (!other.transform.CompareTag("Player1") && other.transform.GetComponent<ComputerCollision>().isInvincible)){
			return;
		}

		// QuickUpdate for the other cycle only happens when this cycle, tagged Player2, touches
		// Player3's or Player4's body, or when this cycle, tagged Player3, touches Player4's body.
		if (other.gameObject.name == "CycleBody" && ((transform.CompareTag("Player2") && other.transform.CompareTag("Player3"))
				||(transform.CompareTag("Player2")&&other.transform.CompareTag("Player4"))
				||(transform.CompareTag("Player3")&&other.transform.CompareTag("Player4")))) {
			RoundController.roundController.QuickUpdate(other.transform.GetComponent<GridPlayerComponent>().thisPlayer.index);
		}	
	}
}
