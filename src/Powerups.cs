/*
 * Turns VR swipes into powerup use: left is boost, down is shield, up is disc and right is bomb. A
 * slot fires only when the stored inventory and the local quantity are both nonzero and its
 * cooldown has ended; otherwise the error sound plays. Each use decrements the stored inventory,
 * the match usage tally and the local quantity. Boost and shield are timed coroutines that undo
 * their effects; disc and bomb activate scene objects.
 */
using System.Collections;
using UnityEngine;
using VRStandardAssets.Utils;

public class Powerups : MonoBehaviour
{
	[SerializeField]
	private VRInput vrInput;
	[SerializeField]
	private AudioSource errorAudio;
	[SerializeField]
	private MovePlayer movePlayer;
	[SerializeField]
	private ParticleSystem boostParticles;
	[SerializeField]
	private AudioSource boostAudio;
	[SerializeField]
	private PlayerCollision playerCollision;
	[SerializeField]
	private MeshRenderer cycleBody;
	[SerializeField]
	private MeshRenderer trail;
	[SerializeField]
	private ParticleSystem shieldParticles;
	[SerializeField]
	private AudioSource shieldAudio;
	[SerializeField]
	private GameObject disc;
	[SerializeField]
	private AudioSource discAudio;
	[SerializeField]
	private GameObject bomb;
	[SerializeField]
	private AudioSource bombAudio;
	private int[] powerupsQuantity;
	private bool[] powerupsInUse;

	void Start ()
	{
		powerupsQuantity = new int[GameManager.gameManager.powerups.Length];
		powerupsInUse = new bool[GameManager.gameManager.powerups.Length];

		for (int index = 0; index < powerupsQuantity.Length; index++)
		{
			// Element 2 of each upgrade's intArray caps how many times this component can use that
			// powerup.
			powerupsQuantity[index] = GameManager.gameManager.powerupUpgrades[index].intArray[2];
		}
	}

	void OnEnable()
	{
		// Subscribing here and unsubscribing in OnDisable keeps a disabled component from reacting
		// to swipes.
		vrInput.OnSwipe += HandleSwipe;
	}

	void OnDisable()
	{
		vrInput.OnSwipe -= HandleSwipe;
	}
		
	private void HandleSwipe(VRInput.SwipeDirection swipeDirection)
	{
		if (!MySceneManager.mySceneManager.acceptInput)
		{
			return;
		}

		switch (swipeDirection)
		{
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

	private void CheckInventory (int index)
	{
		if(GameManager.gameManager.powerups[index] == 0 || powerupsQuantity[index] == 0 || powerupsInUse[index])
		{
			errorAudio.Play();
			return;
		}
			
		switch (index)
		{
			case 0: 
				StartCoroutine(Boost());
				StartCoroutine(Timer(0));
				break;
			case 1:
				StartCoroutine(Shield());
				StartCoroutine(Timer(1));
				break;
			case 2:
				// While the disc object is still active, the throw is refused and no charge is
				// spent.
				if (disc && !disc.activeInHierarchy)
				{
					Disc();
					StartCoroutine(Timer(2));
				}
				else
				{
					errorAudio.Play();
					return;
				}
				break;
			case 3: 
				if (bomb && !bomb.activeInHierarchy)
				{
					Bomb();
					StartCoroutine(Timer(3));
				}
				else
				{
					errorAudio.Play();
					return;
				}
				break;
		}

		GameManager.gameManager.powerups[index]--;
		MatchController.matchController.powerupsUsed[index]++;
		powerupsQuantity[index]--;
	}

	IEnumerator Boost()
	{
		Debug.Log("Boost enabled");
		GameManager.gameManager.playerStats.powerupBoost++;
		// Element 0 adds 50 percent per level: level 2 doubles baseSpeed, and the division after
		// the wait restores it.
		movePlayer.baseSpeed *= 1 + (0.5f * GameManager.gameManager.powerupUpgrades[0].intArray[0]);
		boostAudio.Play();
		boostParticles.gameObject.SetActive(true);

		yield return new WaitForSeconds(GameManager.gameManager.powerupUpgrades[0].intArray[1]);

		boostAudio.Stop();
		boostParticles.gameObject.SetActive(false);
		movePlayer.baseSpeed /= 1 + (0.5f * GameManager.gameManager.powerupUpgrades[0].intArray[0]);
		Debug.Log("Boost disabled");
	}

	IEnumerator Shield()
	{
		Debug.Log("Shield enabled");
		GameManager.gameManager.playerStats.powerupShield++;
		playerCollision.isInvincible = true;
		shieldAudio.Play();
		shieldParticles.gameObject.SetActive(true);

		// Element 1 sets visibility: 2 or more also hides the cycle body, and 3 hides the trail
		// too.
		if (GameManager.gameManager.powerupUpgrades[1].intArray[1] >= 2)
		{
			cycleBody.enabled = false;
		}

		if (GameManager.gameManager.powerupUpgrades[1].intArray[1] == 3)
		{
			trail.enabled = false;
		}

		// Lasts half of element 0 plus 0.5 seconds: level 3 gives 2 seconds.
		yield return new WaitForSeconds(GameManager.gameManager.powerupUpgrades[1].intArray[0] / 2f + 0.5f);

		shieldAudio.Stop();
		shieldParticles.gameObject.SetActive(false);
		playerCollision.isInvincible = false;
	
		if (GameManager.gameManager.powerupUpgrades[1].intArray[1] >= 2)
		{
			cycleBody.enabled = true;
		}

		if (GameManager.gameManager.powerupUpgrades[1].intArray[1] == 3)
		{
			trail.enabled = true;
		}

		Debug.Log("Shield disabled");
	}

	void Disc()
	{
		Debug.Log("Throw Disc");
		GameManager.gameManager.playerStats.powerupDisc++;
		disc.SetActive(true);
		discAudio.Play();
	}

	void Bomb()
	{
		Debug.Log("Bomb enabled");
		GameManager.gameManager.playerStats.powerupBomb++;
		bomb.transform.position = transform.position;
		bomb.SetActive(true);
		bombAudio.Play();
	}
		
	IEnumerator Timer(int index)
	{
		powerupsInUse[index] = true;

		// The cooldown is a fixed 3 seconds, however long the powerup's effect lasts.
		yield return new WaitForSeconds(3f);

		powerupsInUse[index] = false;
	}
}
