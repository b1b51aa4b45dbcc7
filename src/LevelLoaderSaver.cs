/*
 * Maps world and level numbers to JSON files and reads and writes them with JsonUtility.
 * Persistent storage holds worldPackInfo.json at its root and, for each world, a World### folder
 * with worldInfo.json and Blueprint###.json files, with numbers zero-padded to three digits. The
 * read-only Resources side mirrors this layout under Blueprints without file extensions, since
 * Resources paths take none. Loaders log and return null or a default-constructed object when a
 * file is missing; savers create the world folder and overwrite any existing file.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class LevelLoaderSaver
{
    public static bool LevelExistsInFile(int worldNum, int levelNum)
    {
        string path = GetLevelPath(worldNum, levelNum);
        return File.Exists(path);
    }

    public static bool WorldFolderExists(int worldNum)
    {
        string path = GetWorldDirectory(worldNum);
        return Directory.Exists(path);
    }

    public static bool WorldPackInfoExistsInFile()
    {
        string path = GetWorldPackPath();
        return File.Exists(path);
    }

    /// <summary>
    /// Returns null when the file is missing, which BlueprintHolder treats as no level.
    /// </summary>
    public static Blueprint LoadLevelFromFile(int worldNum, int levelNum)
    {
        Blueprint blueprint;
        string path = GetLevelPath(worldNum, levelNum);
        if (!File.Exists(path))
        {
            Debug.LogError("Failed to load level from: " + path);
            return null;
        }
        using (FileStream fs = new FileStream(path, FileMode.Open))
        {
            using (StreamReader sr = new StreamReader(fs))
            {
                string json = sr.ReadToEnd();
                blueprint = JsonUtility.FromJson<Blueprint>(json);
            }
        }
        return blueprint;
    }

    public static void CreateWorldFolder(int worldNum)
    {
        Directory.CreateDirectory(GetWorldDirectory(worldNum));
    }

    /// <summary>
    /// Creating the folder first lets a level be saved into a world number that has no folder yet;
    /// FileMode.Create truncates an existing file.
    /// </summary>
    public static void SaveLevelToFile(Blueprint blueprint)
    {
        Directory.CreateDirectory(GetWorldDirectory(blueprint.levelInfo.worldNum));
        string path = GetLevelPath(blueprint.levelInfo.worldNum, blueprint.levelInfo.levelNum);
        using (FileStream fs = new FileStream(path, FileMode.Create))
        {
            using (StreamWriter sw = new StreamWriter(fs))
            {
                sw.Write(JsonUtility.ToJson(blueprint));
            }
        }
        Debug.Log("Level saved to: " + path);
    }

    /// <summary>
    /// A missing file is only logged; File.Delete does nothing for an absent file in an existing
    /// folder.
    /// </summary>
    public static void DeleteLevelFile(int worldNum, int levelNum)
    {
        string path = GetLevelPath(worldNum, levelNum);
        if (!File.Exists(path))
        {
            Debug.LogError("Failed to load level from: " + path);
        }
        File.Delete(path);
    }

    /// <summary>
    /// The recursive delete removes the world's info and every level file.
    /// </summary>
    public static void DeleteWorldFolder(int worldNum)
    {
        string path = GetWorldDirectory(worldNum);
        if (!Directory.Exists(path))
        {
            Debug.LogError("Failed find world directory: " + path);
            return;
        }
        Directory.Delete(path, true);
    }

    public static void DeleteWorldPackInfoFile()
    {
        string path = GetWorldPackPath();
        if (!File.Exists(path))
        {
            Debug.LogError("Failed to find worldPackInfo: " + path);
        }
        File.Delete(path);
    }

    public static WorldPackInfo LoadWorldPackInfoFromFile()
    {
        WorldPackInfo worldPackInfo;
        string path = GetWorldPackPath();
        if (!File.Exists(path))
        {
            Debug.LogError("Failed to load world pack from: " + path);
            // A missing file is logged and yields a new WorldPackInfo with default field values.
            return new WorldPackInfo();
        }
        using (FileStream fs = new FileStream(path, FileMode.Open))
        {
            using (StreamReader sr = new StreamReader(fs))
            {
                string json = sr.ReadToEnd();
                worldPackInfo = JsonUtility.FromJson<WorldPackInfo>(json);
            }
        }
        return worldPackInfo;
    }

    public static WorldInfo LoadWorldFromFile(int worldNum)
    {
        WorldInfo worldInfo;
        string path = GetWorldPath(worldNum);
        if (!File.Exists(path))
        {
            Debug.LogError("Failed to load world from: " + path);
            return new WorldInfo();
        }
        using (FileStream fs = new FileStream(path, FileMode.Open))
        {
            using (StreamReader sr = new StreamReader(fs))
            {
                string json = sr.ReadToEnd();
                worldInfo = JsonUtility.FromJson<WorldInfo>(json);
            }
        }
        return worldInfo;
    }

    /// <summary>
    /// Each world is written to the folder named by its own worldNum, not by its list position.
    /// </summary>
    public static void SaveAllWorlds(List<WorldInfo> worlds)
    {
        foreach(WorldInfo world in worlds)
        {
            SaveWorldToFile(world);
        }
    }

    public static void SaveWorldPackInfoToFile(WorldPackInfo worldPackInfo)
    {
        string path = GetWorldPackPath();
        using (FileStream fs = new FileStream(path, FileMode.Create))
        {
            using (StreamWriter sw = new StreamWriter(fs))
            {
                sw.Write(JsonUtility.ToJson(worldPackInfo));
            }
        }
        Debug.Log("World Pack Info saved to: " + path);
    }

    public static void SaveWorldToFile(WorldInfo worldInfo)
    {
        Directory.CreateDirectory(GetWorldDirectory(worldInfo.worldNum));
        string path = GetWorldPath(worldInfo.worldNum);
        using (FileStream fs = new FileStream(path, FileMode.Create))
        {
            using (StreamWriter sw = new StreamWriter(fs))
            {
                sw.Write(JsonUtility.ToJson(worldInfo));
            }
        }
        Debug.Log("World saved to: " + path);
    }

    /// <summary>
    /// Builds a WorldPack from Resources. The pack info must exist under Blueprints/worldPackInfo;
    /// world folders are then loaded from 000 upward until one yields no text assets. In each
    /// folder, the asset named worldInfo becomes the world info and every other text asset is
    /// parsed as a blueprint.
    /// </summary>
    public static WorldPack LoadAllWorldsFromResources()
    {
        TextAsset[] assets;
        List<World> worlds = new List<World>();
        WorldPackInfo worldPackInfo = JsonUtility.FromJson<WorldPackInfo>(Resources.Load<TextAsset>(GetWorldPackPathResources()).text);

        int worldNum = 0;
        while ((assets = Resources.LoadAll<TextAsset>(GetWorldDirectoryResources(worldNum))).Length > 0)
        {
            List<Blueprint> blueprints = new List<Blueprint>();
            // A world folder without a worldInfo asset keeps a default WorldInfo.
            WorldInfo worldInfo = new WorldInfo();
            for (int i = 0; i < assets.Length; i++)
            {
                if (assets[i].name != "worldInfo")
                {
                    // Blueprints keep the positions stored in their JSON; the list order here is
                    // whatever Resources.LoadAll returns.
                    blueprints.Add(JsonUtility.FromJson<Blueprint>(assets[i].text));
                }
                else
                {
                    worldInfo = JsonUtility.FromJson<WorldInfo>(assets[i].text);
                }
            }
            worlds.Add(new World { blueprints = blueprints, worldInfo = worldInfo });
            worldNum++;
        }

        WorldPack worldPack = new WorldPack { worlds = worlds, worldPackInfo = worldPackInfo };
        return worldPack;
    }

    public static WorldPackInfo LoadWorldPackInfoFromResources()
    {
        WorldPackInfo worldPackInfo = JsonUtility.FromJson<WorldPackInfo>(Resources.Load<TextAsset>(GetWorldPackPathResources()).text);
        return worldPackInfo;
    }

    private static string GetLevelPath(int worldNum, int levelNum)
    {
        // For world 2, level 7 this gives persistentDataPath/World002/Blueprint007.json; numbers
        // above 999 print with more digits.
        return GetWorldDirectory(worldNum) + "/Blueprint" + levelNum.ToString("000") + ".json";
    }

    private static string GetWorldPath(int worldNum)
    {
        return GetWorldDirectory(worldNum) + "/worldInfo.json";
    }
    
    private static string GetWorldDirectory(int worldNum)
    {
        return GetRootDirectory() + "/World" + worldNum.ToString("000");
    }

    private static string GetWorldPackPath()
    {
        return GetRootDirectory() + "/worldPackInfo.json";
    }

    private static string GetRootDirectory()
    {
        // ProgressLoaderSaver stores its progress file under the same root.
        return Application.persistentDataPath;
    }

    private static string GetPathResources(int worldNum, int levelNum)
    {
        // Resources paths omit the .json extension.
        return GetWorldDirectoryResources(worldNum) + "/Blueprint" + levelNum.ToString("000");
    }

    private static string GetWorldDirectoryResources(int worldNum)
    {
        return GetRootDirectoryResources() + "/World" + worldNum.ToString("000");
    }

    private static string GetWorldPackPathResources()
    {
        return GetRootDirectoryResources() + "/worldPackInfo";
    }

    private static string GetRootDirectoryResources()
    {
        // Relative to a Resources folder, as Resources.Load expects.
        return "Blueprints";
    }
}
