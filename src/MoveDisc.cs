/*
 * Moves a thrown disc straight along its owner's facing until it hits something or five seconds
 * pass. It starts at the throw point on each enable and may pass through a limited number of trail
 * colliders. Any other contact sparks and hides it 0.1 seconds later.
 */
using UnityEngine;


public class MoveDisc : MonoBehaviour {
	public MovePlayer movePlayer;
	public Transform computerTransform;
	public Transform discThrowRight;
	public ParticleSystem sparks;

	[HideInInspector]
	public Vector3 direction;
	[HideInInspector]
	public Transform target;

	Collider[] collisions;
	int numCollisions;
	int totalCollisions;
	float speedUpgrade;


	void Start () {
		// Allowed trail passes are (element 1 - 1) * 2, so 0 at level 1 and 4 at level 3; speed
		// gains a third per element 0 level.
		totalCollisions = (GameManager.gameManager.powerupUpgrades[2].intArray[1] - 1) * 2;
		speedUpgrade = 1 + (GameManager.gameManager.powerupUpgrades[2].intArray[0] * .33f);

		gameObject.SetActive(false);
	}

	void OnEnable() {
		numCollisions = 0;
		collisions = new Collider[totalCollisions];

		transform.position = discThrowRight.position;

		if (movePlayer) {
			direction = movePlayer.forwardDirection;
		} else {
			direction = computerTransform.forward;
		}

		// Cancelling first keeps a re-thrown disc from being hidden by the previous throw's timer.
		CancelInvoke("TurnOff");
		Invoke("TurnOff", 5f);
	}

	void Update() {
		if (RoundController.roundController.isPaused) {
			return;
		}

		transform.Translate(direction * 20f * speedUpgrade * Time.deltaTime);
	}

	void OnTriggerEnter (Collider other) {
		if (other.gameObject.CompareTag("TrailCollider") && numCollisions < totalCollisions && other != collisions[numCollisions]) {
			collisions[numCollisions] = other;
			numCollisions++;
		} else {
			sparks.Play();
			Invoke("TurnOff", .1f);
		}
	}

	void TurnOff() {
		gameObject.SetActive(false);
	}
}
