/*
 * Spawn instantiates a new copy at the given pose on each call; nothing is reused.
 */
using UnityEngine;

public static class SimplePool
{
    public static GameObject Spawn(GameObject prefab, Vector3 position, Quaternion rotation)
    {
        return Object.Instantiate(prefab, position, rotation);
    }
}
