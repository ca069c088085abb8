/*
 * Moves a thrown disc along its synced direction every frame. It can pass through up to
 * totalCollisions trail colliders; any other trigger makes it spark and destroy itself 0.1 seconds
 * later. If nothing stops it first, it is destroyed after five seconds.
 */
using UnityEngine;
using UnityEngine.Networking;

public class NetworkMoveDisc : NetworkBehaviour
{
	[SerializeField]
	private TextureAtlas textureAtlas;
	[SerializeField]
	private ParticleSystem sparks;
	[HideInInspector, SyncVar]
	public Vector3 direction;
	[SyncVar, HideInInspector]
	public int bodyColor;
	[SyncVar, HideInInspector]
	public int emissionColor;
	[HideInInspector, SyncVar]
	public float speedUpgrade;
	[SyncVar, HideInInspector]
	public int totalCollisions;
	private Collider[] collisions;
	private int numCollisions;

	void Start()
	{
		numCollisions = 0;
		// The array length sets how many trail hits the disc survives. With totalCollisions 0, the
		// first trigger of any kind ends it.
		collisions = new Collider[totalCollisions];

		Invoke("TurnOff", 5f);
	}

	public override void OnStartClient()
	{
		textureAtlas.SetMaterial(GameColors.MeshType.Disc, bodyColor, emissionColor);
	}

	void Update ()
	{
		// Speed is 15 units per second scaled by speedUpgrade, applied in local space.
		transform.Translate(direction * 15f * speedUpgrade * Time.deltaTime);
	}

	void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.CompareTag("TrailCollider") && numCollisions < totalCollisions && other != collisions[numCollisions])
		{
			collisions[numCollisions] = other;
			numCollisions++;
		}
		else
		{
			sparks.Play();
			Invoke("TurnOff", 0.1f);
		}
	}

	void TurnOff()
	{
		Debug.Log("Disc destroyed");
		Destroy(gameObject);
	}
}
