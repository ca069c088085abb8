using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Optimizing memory allocation
/// https://unity3d.com/learn/tutorials/topics/multiplayer-networking/object-pooling
/// </summary>
public class ObjectPool : MonoBehaviour
{
	public GameObject pooledObject;
	public int pooledAmount = 1000;
	public bool willGrow = true;

	public List<Transform> pooledObjects;

	// Use this for initialization
	void Start()
	{
		// Initialize object pool list
		pooledObjects = new List<Transform>();
		for (int i = 0; i < pooledAmount; i++)
		{
			Transform obj = Instantiate(pooledObject).transform;
			pooledObjects.Add(obj);
		}
	}

	/// <summary>
	/// Returns an inactive object in the pool
	/// </summary>
	public Transform GetPooledObject()
	{
		// Find an inactive object
		for (int i = 0; i < pooledObjects.Count; i++)
		{
			if (pooledObjects[i].gameObject.layer == 0)
			{
				return pooledObjects[i];
			}
		}
		if (willGrow == true)
		{
			Transform obj = Instantiate(pooledObject).transform;
			pooledObjects.Add(obj);
			return obj;
		}
		return null;
	}
}
