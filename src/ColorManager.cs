/*
 * Maps string keys to per-world color sets and returns the color for the current level's world
 * number; Awake fills the dictionary from the inspector array, and unknown keys fall back to the
 * backup set.
 */
using System.Collections.Generic;
using UnityEngine;

public class ColorManager : MonoBehaviour
{
    public static ColorManager instance;

    public WorldColorsSO backupWorldColorsSO;
    public WorldColorsSO[] worldColorSOs;
    public Dictionary<string, WorldColorsSO> worldColorDictionary = new Dictionary<string, WorldColorsSO>();

    private void Awake()
    {
        instance = this;
        
        foreach (WorldColorsSO worldColorsSO in worldColorSOs)
        {
            // Dictionary.Add throws if two assets share a key.
            worldColorDictionary.Add(worldColorsSO.key, worldColorsSO);
        }
    }

    public Color GetCurrentColor(string key)
    {
        return GetColor(key, CurrentLevel.levelInfo.worldNum);
    }

    private Color GetColor(string key, int worldNum)
    {
        WorldColorsSO worldColorSO = GetWorldColorSO(key);
        // Clamps the world index into the array, so world 7 on a five-color set reads index 4.
        worldNum = Mathf.RoundToInt(Mathf.Clamp(worldNum, 0, worldColorSO.worldColors.Length - 1));
        return worldColorSO.worldColors[worldNum];
    }

    private WorldColorsSO GetWorldColorSO(string key)
    {
        WorldColorsSO worldColorsSO = null;
        worldColorDictionary.TryGetValue(key, out worldColorsSO);

        return worldColorsSO ? worldColorsSO : backupWorldColorsSO;
    }
}
