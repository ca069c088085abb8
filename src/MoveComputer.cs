/*
 * Drives a computer cycle. Every frame it probes forward, right and left with raycasts, then uses
 * those distances and random rolls to fire discs, drop bombs, boost, raise a shield and steer
 * before moving forward at its current speed. Power-up counts and effects come from GameManager's
 * powerupUpgrades table, and each use locks that power-up for three seconds through Timer. The
 * shield sets the isInvincible flag that ComputerCollision and CastRay's masks read.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.SceneManagement;


public class MoveComputer : GridPlayerComponent {
	[SerializeField]
	Transform rayTransform;
	[SerializeField]
	ParticleSystem boostParticles;
	[SerializeField]
	AudioSource boostAudio;
	[SerializeField]
	ComputerCollision computerCollision; 
	[SerializeField]
	MeshRenderer cycleBody;
	[SerializeField]
	MeshRenderer trail;
	[SerializeField]
	ParticleSystem shieldParticles;
	[SerializeField]
	AudioSource shieldAudio;
	[SerializeField]
	GameObject disc;
	[SerializeField]
	AudioSource discAudio;
	[SerializeField]
	GameObject bomb;
	[SerializeField]
	AudioSource bombAudio;
	[SerializeField]
	PlayerCollision player1Collision;

	float speed = 12f;
	float rotation = 10f;
	int[] powerupsQuantity;
	bool[] powerupsInUse;
	float avoidDist = 10f;
	float forwardDist;
	float rightDist;
	float leftDist;
	public int playerLayer;
	public int trailLayer;
	int player1Layer;
	int playerLayerMask;
	int trailLayerMask;
	int player1LayerMask;
	int finalMask;


	void Start() {
		//PowerUps Setup
		powerupsInUse = new bool[GameManager.gameManager.powerups.Length];
		powerupsQuantity = new int[GameManager.gameManager.powerups.Length];
			for (int i=0; i<powerupsQuantity.Length; i++) {
				// Each power-up's starting count is element 2 of its upgrade entry; indices 0 to 3
				// are used below as boost, shield, disc and bomb.
				powerupsQuantity[i] = GameManager.gameManager.powerupUpgrades[i].intArray[2];
			}

		//Dif Select
		if (!GameManager.gameManager.isCasual) {
			speed += 3f;
		} 

		//Progression Update
		speed *= (1 + (float)Math.Floor(GameManager.gameManager.level/2f) * .01f);

		//Player1 Layer
		player1Layer = 13;
	}

	void Update () {
		UpdateDistances();
		ShouldTurn();

		transform.Translate(Vector3.forward * speed * Time.deltaTime);
	}

	void UpdateDistances() {
		RaycastHit forwardHit = CastRay(rayTransform.position, rayTransform.forward);
		RaycastHit rightHit = CastRay(rayTransform.position, rayTransform.right);
		RaycastHit leftHit = CastRay(rayTransform.position, -rayTransform.right);

		forwardDist = forwardHit.distance;
		rightDist = rightHit.distance;
		leftDist = leftHit.distance;

		if (forwardHit.transform && forwardHit.transform.name == "CycleBody") {
			Disc();
		}

		// Each check rolls Random.value anew every frame. If a body or back collider is within 5
		// units but the 5% bomb roll fails, the else branch still rolls the 20% boost chance,
		// since 5 is also under 10.
		if (rightHit.transform && ((rightHit.transform.name == "CycleBody" || rightHit.transform.name == "BackCollider") && rightDist < 5f && UnityEngine.Random.value < .05)) {
			Bomb();
		} else if (rightHit.transform && ((rightHit.transform.name == "CycleBody" || rightHit.transform.name == "BackCollider") && rightDist < 10f && UnityEngine.Random.value < .2)) {
			StartCoroutine(Boost());
		}

		if (leftHit.transform && ((leftHit.transform.name == "CycleBody" || leftHit.transform.name == "BackCollider") && leftDist < 5f && UnityEngine.Random.value < .05)) {
			Bomb();
		} else if (leftHit.transform && ((leftHit.transform.name == "CycleBody" || leftHit.transform.name == "BackCollider") && leftDist < 10f && UnityEngine.Random.value < .2)) {
			StartCoroutine(Boost());
		}
	}

	RaycastHit CastRay(Vector3 rayPosition, Vector3 rayDirection) {
		// Masks are rebuilt on every cast so shield changes take effect at once. The own layer is
		// always excluded; the own trail and Player 1's layer are dropped only while that cycle is
		// shielded at shield level 3.
		playerLayerMask = 1 << playerLayer;

		trailLayerMask = 0;
		if (computerCollision.isInvincible && GameManager.gameManager.powerupUpgrades[1].intArray[1] == 3) {
			trailLayerMask = 1 << trailLayer;
		}

		player1LayerMask = 0;
		if (player1Collision.isInvincible && GameManager.gameManager.powerupUpgrades[1].intArray[1] == 3) {
			player1LayerMask = 1 << player1Layer;
		}

		finalMask = ~(playerLayerMask | trailLayerMask | player1LayerMask);

		RaycastHit hit;
		if (!Physics.Raycast(rayPosition, rayDirection, out hit, 100f, finalMask)) {
			// A miss reads as 100 units of open space; left at the struct's default distance of 0
			// it would trigger the shield and a turn.
			hit.distance = 100f;
		}
		return hit;
	}

	void ShouldTurn() {
		// Called every frame while something is within 3 units; Shield does nothing while its
		// count is zero or its Timer lock holds.
		if (forwardDist < 3f) {
			StartCoroutine(Shield());
		}

		if (forwardDist < avoidDist || UnityEngine.Random.value < .05) {
			// Turns 10 degrees per frame toward the side with more room, and a tie turns by
			// -rotation. The 5% roll also causes wandering turns in open space.
			if (rightDist > leftDist) {
				transform.Rotate(new Vector3(0, rotation, 0));
			} else {
				transform.Rotate(new Vector3(0, -rotation, 0));
			}
		}
	}

	IEnumerator Boost() {
		if (powerupsQuantity[0] != 0) {
			if (powerupsInUse[0]) {
				yield break;
			}

			Debug.Log(transform.tag + " used Boost at time " + Time.time);

			StartCoroutine(Timer(0));
			
			powerupsQuantity[0]--;
			// With element 0 at 2 the factor is 1 + 0.5 * 2 = 2, so speed 12 becomes 24 for
			// element 1 seconds, then is divided back by the same factor.
			speed *= 1 + (.5f * GameManager.gameManager.powerupUpgrades[0].intArray[0]);
			boostAudio.Play();
			boostParticles.gameObject.SetActive(true);

			yield return new WaitForSeconds(GameManager.gameManager.powerupUpgrades[0].intArray[1]);

			speed /= 1 + (.5f * GameManager.gameManager.powerupUpgrades[0].intArray[0]);
			boostAudio.Stop();
			boostParticles.gameObject.SetActive(false);
		}
	}

	IEnumerator Shield() {
		if (powerupsQuantity[1] != 0) {
			if (powerupsInUse[1]) {
				yield break;
			}

			Debug.Log(transform.tag + " used Shield at time " + Time.time);

			StartCoroutine(Timer(1));

			powerupsQuantity[1]--;
			computerCollision.isInvincible = true;
			shieldAudio.Play();
			shieldParticles.gameObject.SetActive(true);
			if (GameManager.gameManager.powerupUpgrades[1].intArray[1] >= 2) {
				cycleBody.enabled = false;
			}
			if (GameManager.gameManager.powerupUpgrades[1].intArray[1] == 3) {
				trail.enabled = false;
			}
						
			// The shield lasts element 0 / 2 + 0.5 seconds, e.g. 2 seconds at 3; level 2 and up
			// also hides the body, and level 3 the trail.
			yield return new WaitForSeconds((GameManager.gameManager.powerupUpgrades[1].intArray[0])/2f + .5f);

			shieldAudio.Stop();
			shieldParticles.gameObject.SetActive(false);
			computerCollision.isInvincible = false;
			if (GameManager.gameManager.powerupUpgrades[1].intArray[1] >= 2) {
				cycleBody.enabled = true;
			}
			if (GameManager.gameManager.powerupUpgrades[1].intArray[1] == 3) {
				trail.enabled = true;
			}
		}
	}

	void Disc() {
		if (powerupsQuantity[2] != 0) {
			if (powerupsInUse[2]) {
				return;
			}

			Debug.Log(transform.tag + " used Disc at time " + Time.time);

			StartCoroutine(Timer(2));
			
			powerupsQuantity[2]--;
			discAudio.Play();
			disc.SetActive(true);
		}
	}

	void Bomb() {
		if (powerupsQuantity[3] != 0) {
			if (powerupsInUse[3]) {
				return;
			}

			Debug.Log(transform.tag + " used Bomb at time " + Time.time);

			StartCoroutine(Timer(3));
			
			powerupsQuantity[3]--;
			bombAudio.Play();
			// The bomb is placed where the cycle is before being shown, while the disc is
			// positioned by MoveDisc.OnEnable instead.
			bomb.transform.position = transform.position;
			bomb.SetActive(true);
		}
	}

	IEnumerator Timer(int index) {
		powerupsInUse[index] = true;
		// WaitForSeconds uses scaled time, so the three-second lock does not run down while the
		// pause screen sets timeScale to 0.
		yield return new WaitForSeconds(3);
		powerupsInUse[index] = false;
	}

	void DebugCode() {
		// Draws the three 100-unit probes in the Scene view and prints their latest distances.
		Debug.DrawRay(rayTransform.position, rayTransform.forward * 100f);
		Debug.DrawRay(rayTransform.position, rayTransform.right * 100f);
		Debug.DrawRay(rayTransform.position, -rayTransform.right * 100f);
		print ("Right: " + rightDist + ", Left: " + leftDist + ", Forward: " + forwardDist);
	}
}
