/*
 * Asset data holding a string key and an array of colors.
 */
using UnityEngine;

public class WorldColorsSO : ScriptableObject
{
    public string key;
    public Color[] worldColors;
}
