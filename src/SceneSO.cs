/*
 * Asset naming a scene by the build name used to load it, unload it and find it in the map.
 */
using UnityEngine;

public class SceneSO : ScriptableObject
{
    public string buildName;
}
