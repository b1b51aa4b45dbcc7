using UnityEngine;

// The sound engine's calls. The engine itself is a device this build does not have: each call is logged
public static class Audio
{
    public static void Event(string eventName)
    {
        Debug.Log("Audio.Event " + eventName);
    }

    public static void State(string stateGroup, string state)
    {
        Debug.Log("Audio.State " + stateGroup + " " + state);
    }

    public static void SetMusic(bool isOn)
    {
        Debug.Log("Audio.SetMusic " + isOn);
    }

    public static void Rtpc(string rtpcName, float value)
    {
        Debug.Log("Audio.Rtpc " + rtpcName + " " + value);
    }
}
