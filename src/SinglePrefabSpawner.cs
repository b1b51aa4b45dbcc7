/*
 * Creates one copy of prefab under parentTransform when this object wakes.
 */
using UnityEngine;
using UnityEngine.UI;

public class SinglePrefabSpawner : MonoBehaviour
{
	public Transform parentTransform;
	public GameObject prefab;

	private void Awake()
	{
		Instantiate(prefab, parentTransform);
	}
}
