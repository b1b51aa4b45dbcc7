// The example host: boots the game in the Unity stand-in, runs its frames and prints the log.
// Usage: dotnet run --project example [data folder] [seconds]
using System;
using System.IO;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        UnityHost.persistentDataPath = args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "spitkiss-example");
        UnityHost.echoLog = true;
        Scenes.Boot();
        UnityHost.Seconds(args.Length > 1 ? float.Parse(args[1]) : 3f);
        Console.WriteLine("Open scene: " + SceneBehaviour.current.mySceneSO.buildName);
    }
}
