/*
 * Sizes a spawned bomb from its synced scale and destroys it after the synced time. Until then, it
 * pulses its material colour between red-orange and orange, one step per frame.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

public class NetworkBombController : NetworkBehaviour
{
	[HideInInspector, SyncVar]
	public bool serverBomb;
	[HideInInspector, SyncVar]
	public float scale;
	[HideInInspector, SyncVar]
	public float time;
	private Material mat;
	private float g;

	void Start()
	{
		mat = GetComponent<MeshRenderer>().material;
		transform.localScale = new Vector3(scale, scale, scale);

		Invoke("TurnOff", time);
		StartCoroutine("ChangeColors");
	}

	IEnumerator ChangeColors()
	{		
		g = 0.3f;

		while (g < 0.7f)
		{
			if (mat)
			{
				mat.SetColor("_Color", new Color(1f, g, 0f));
				g += 0.03f;
			}
			yield return null;
		}

		while (g > 0.3f)
		{
			if (mat)
			{
				mat.SetColor("_Color", new Color(1f, g, 0f));
				g -= 0.03f;
			}
			yield return null;
		}

		// Restarting itself makes the pulse loop with no end of its own; it stops only when
		// TurnOff destroys the object.
		StartCoroutine("ChangeColors");
	}

	void TurnOff()
	{
		Debug.Log("Bomb disabled");
		Destroy(gameObject);
	}

	void OnDestroy()
	{
		// Frees the per-instance material copy that reading .material in Start created.
		Destroy(mat);
	}
}
