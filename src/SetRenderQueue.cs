/*
 * Sets this renderer's material to the serialized render queue once, at Start.
 */
using UnityEngine;

[RequireComponent(typeof(Renderer))]
public class SetRenderQueue : MonoBehaviour
{
	[SerializeField]
	private int renderQueue;
	
	private void Start()
	{
		Material material = GetComponent<Renderer>().material;
		material.renderQueue = renderQueue;
	}
}
