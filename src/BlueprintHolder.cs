/*
 * Keeps every level blueprint in memory, keyed by world and level position, along with each
 * world's level count and info; the static constructor builds all of it once. A feature flag picks
 * the source. Either bundled Resources are copied to persistent storage when no pack info file
 * exists or the bundled pack is newer, then worlds and levels are counted by probing files and all
 * levels are loaded; or everything is read straight from Resources without writing. Swap, delete,
 * move and duplicate re-key the dictionary and rewrite level files through LevelLoaderSaver,
 * keeping each world's level numbers dense from 0 to its count minus one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class BlueprintHolder
{
    /// <summary>
    /// Lookups depend on LevelInfo equality. Assigning a blueprint's levelInfo does not move its
    /// key, so the editing methods remove and re-add entries whenever a position changes.
    /// </summary>
    private static readonly Dictionary<LevelInfo, Blueprint> _blueprints;
    /// <summary>
    /// Indexed by world number: levelCount[i] is how many levels world i holds, and that world's
    /// level numbers run from 0 to levelCount[i] - 1.
    /// </summary>
    public static List<int> levelCount { get; private set; }
    private static readonly List<LevelInfo> _loadedLevels;
    private static readonly List<WorldInfo> _loadedWorlds;
    public static int worldCount { get; private set; }
    /// <summary>
    /// Its modified stamp is compared with the bundled pack's stamp at start-up and is raised by
    /// SaveChangesToBlueprint.
    /// </summary>
    private static WorldPackInfo _worldPackInfo;

    static BlueprintHolder()
    {
        _blueprints = new Dictionary<LevelInfo, Blueprint>();
        levelCount = new List<int>();
        _loadedLevels = new List<LevelInfo>();
        _loadedWorlds = new List<WorldInfo>();

        // When the flag is set, the else branch runs instead and persistent storage is neither
        // read nor written here.
        if (!FeaturesManager.instance.disableCopyLevelsToLocalStorage)
        {
            // A missing pack info file means persistent storage has not been filled yet, so the
            // bundled worlds are written out first.
            if (!LevelLoaderSaver.WorldPackInfoExistsInFile()) // check is no level in file system but stuff in res
            {
                UpdateWorldsFromResources();
            }
            // Loaded only after any copy, so the stamp reflects what is now on disk.
            _worldPackInfo = LevelLoaderSaver.LoadWorldPackInfoFromFile();
            WorldPackInfo worldPackInfoInResources = LevelLoaderSaver.LoadWorldPackInfoFromResources();
            // For example, a bundled stamp of 200 against 100 on disk re-copies the bundled worlds
            // and adopts the bundled info; equal stamps copy nothing.
            if (worldPackInfoInResources.modified > _worldPackInfo.modified) // check if we have added levels in a patch
            {
                UpdateWorldsFromResources();
                _worldPackInfo = worldPackInfoInResources;
            }

            // Worlds are counted by probing level 0 of consecutive world numbers. If World000 and
            // World001 have Blueprint000.json but World002 does not, worldCount stops at 2 even if
            // later worlds exist.
            while (LevelLoaderSaver.LevelExistsInFile(worldCount, 0))
            {
                _loadedWorlds.Add(LevelLoaderSaver.LoadWorldFromFile(worldCount));
                worldCount++;
            }
            for (int i = 0; i < worldCount; i++)
            {
                int levelNum = 0;
                // Levels are likewise counted up to the first missing number, so files after a gap
                // are neither counted nor loaded.
                while (LevelLoaderSaver.LevelExistsInFile(i, levelNum))
                {
                    levelNum++;
                }
                levelCount.Add(levelNum);
            }
            // Loads every counted level now, so later lookups and the re-keying in DeleteBlueprint
            // find them in the dictionary.
            LoadAllBlueprints();
        }
        else
        {
            WorldPack worldPack = LevelLoaderSaver.LoadAllWorldsFromResources();
            worldCount = worldPack.worlds.Count;
            for (int i = 0; i < worldCount; i++)
            {
                _loadedWorlds.Add(worldPack.worlds[i].worldInfo);
                levelCount.Add(worldPack.worlds[i].blueprints.Count);
            }
            for (int i = 0; i < worldCount; i++)
            {
                for (int j = 0; j < levelCount[i]; j++)
                {
                    // Keys come from the levelInfo stored in each blueprint's JSON, without the
                    // correction LoadBlueprintFromFile applies.
                    AddToHolder(worldPack.worlds[i].blueprints[j]);
                }
            }
        }
    }

    private static void LoadAllBlueprints()
    {
        for (int i = 0; i < worldCount; i++)
        {
            for (int j = 0; j < levelCount[i]; j++)
            {
                LoadBlueprintFromFile(new LevelInfo(i, j));
            }
        }
    }

    /// <summary>
    /// Returns the cached blueprint, or loads it from disk and caches it; the result is null when
    /// no file exists at that position.
    /// </summary>
    public static Blueprint GetBlueprint(LevelInfo levelInfo)
    {
        bool foundBlueprint = _blueprints.TryGetValue(levelInfo, out Blueprint blueprint);
        return foundBlueprint ? blueprint : LoadBlueprintFromFile(levelInfo);
    }

    private static Blueprint LoadBlueprintFromFile(LevelInfo levelInfo)
    {
        Blueprint blueprint = LevelLoaderSaver.LoadLevelFromFile(levelInfo.worldNum, levelInfo.levelNum);
        if (blueprint == null)
        {
            Debug.LogError("Blueprint doesn't exist");
            return null;
        }
        // The file's location wins: the in-memory levelInfo is overwritten to match the path,
        // while the file itself is left unchanged.
        if (!blueprint.levelInfo.Equals(levelInfo))
        {
            Debug.LogWarningFormat("blueprint levelinfo doesn't match filename and folder for {0}/{1}", levelInfo.worldNum, levelInfo.levelNum);
            blueprint.levelInfo = levelInfo;
        }
        AddToHolder(blueprint);
        return blueprint;
    }

    /// <summary>
    /// On a duplicate key the error is logged and Dictionary.Add then throws ArgumentException.
    /// </summary>
    private static void AddToHolder(Blueprint blueprint)
    {
        if (IsHoldingBlueprint(blueprint.levelInfo))
        {
            Debug.LogError("Already holding this blueprint");
        }
        _blueprints.Add(blueprint.levelInfo, blueprint);
        _loadedLevels.Add(blueprint.levelInfo);
    }

    private static bool IsHoldingBlueprint(LevelInfo levelInfo)
    {
        return _blueprints.ContainsKey(levelInfo);
    }

    public static bool DoesLevelExist(LevelInfo levelInfo)
    {
        return IsHoldingBlueprint(levelInfo) || LevelLoaderSaver.LevelExistsInFile(levelInfo.worldNum, levelInfo.levelNum);
    }

    public static void SwapBlueprints(LevelInfo li1, LevelInfo li2)
    {
        bool foundBlueprint = _blueprints.TryGetValue(li1, out Blueprint b1);
        if (!foundBlueprint)
        {
            Debug.LogError("Blueprint " + li1.worldNum + "/" + li1.levelNum + " did not exist");
        }
        foundBlueprint = _blueprints.TryGetValue(li2, out Blueprint b2);
        if (!foundBlueprint)
        {
            Debug.LogError("Blueprint " + li2.worldNum + "/" + li2.levelNum + " did not exist");
        }
        SwapBlueprints(b1, b2);
    }

    /// <summary>
    /// Exchanges positions: after swapping levelInfo values, both keys are re-added with their new
    /// owners and each blueprint is saved to its new path. For example, bp1 at 0/2 and bp2 at 0/5
    /// end with Blueprint005.json holding bp1 and Blueprint002.json holding bp2.
    /// </summary>
    private static void SwapBlueprints(Blueprint bp1, Blueprint bp2)
    {
        if (!IsHoldingBlueprint(bp1.levelInfo) || !IsHoldingBlueprint(bp2.levelInfo))
        {
            Debug.LogError("Can't swap two levels that are not loaded");
        }

        LevelInfo tempInfo = bp1.levelInfo;
        bp1.levelInfo = bp2.levelInfo;
        bp2.levelInfo = tempInfo;

        // The swapped keys are the same pair as before, so these two removals clear both old
        // entries.
        _blueprints.Remove(bp1.levelInfo);
        _blueprints.Remove(bp2.levelInfo);
        _blueprints.Add(bp1.levelInfo, bp1);
        _blueprints.Add(bp2.levelInfo, bp2);

        SaveChangesToBlueprint(bp1);
        SaveChangesToBlueprint(bp2);
    }

    /// <summary>
    /// Writes the blueprint when no file exists at its position or when its lastModified is
    /// strictly newer than the file's, and returns whether it wrote; equal stamps leave the file
    /// alone.
    /// </summary>
    public static bool UpdateBlueprintFile(Blueprint blueprint)
    {
        if (!LevelLoaderSaver.LevelExistsInFile(blueprint.levelInfo.worldNum, blueprint.levelInfo.levelNum))
        {
            SaveChangesToBlueprint(blueprint);
            return true;
        }
        Blueprint fileBlueprint = LevelLoaderSaver.LoadLevelFromFile(blueprint.levelInfo.worldNum, blueprint.levelInfo.levelNum);
        if (blueprint.blueprintInfo.lastModified > fileBlueprint.blueprintInfo.lastModified)
        {
            SaveChangesToBlueprint(blueprint);
            return true;
        }
        return false;
    }

    public static void SaveChangesToBlueprint(Blueprint blueprint)
    {
        // created is set once, the first time a blueprint with zero is saved; lastModified is not
        // touched here.
        if (blueprint.blueprintInfo.created == 0)
        {
            blueprint.blueprintInfo.created = DateTime.UtcNow.Ticks;
        }
        // The pack stamp only moves forward and is written to disk only when it changes.
        if (blueprint.blueprintInfo.lastModified > _worldPackInfo.modified)
        {
            _worldPackInfo.modified = blueprint.blueprintInfo.lastModified;
            LevelLoaderSaver.SaveWorldPackInfoToFile(_worldPackInfo);
        }
        LevelLoaderSaver.SaveLevelToFile(blueprint);
    }
    
    /// <summary>
    /// The copy is appended to the end of the target world before the original is deleted, so later
    /// levels in the source world shift down one place.
    /// </summary>
    public static void MoveBlueprintToWorld(LevelInfo levelInfo, int worldNum)
    {
        bool foundBlueprint = _blueprints.TryGetValue(levelInfo, out Blueprint blueprint);
        if (!foundBlueprint)
        {
            Debug.LogError("Blueprint doesn't exist.");
        }
        CopyToWorld(blueprint, worldNum);
        DeleteBlueprint(levelInfo);
    }

    /// <summary>
    /// Closes the gap left by a removed level. With levels 0 to 4, deleting 1 re-keys and saves 2,
    /// 3 and 4 as 1, 2 and 3, deletes Blueprint004.json and drops the count to 4.
    /// </summary>
    public static void DeleteBlueprint(LevelInfo levelInfo)
    {
        if (!IsHoldingBlueprint(levelInfo))
        {
            Debug.LogError("Oops");
        }
        _blueprints.Remove(levelInfo);
        // Ascending order matters, because each move frees the key the next blueprint moves into.
        // Every later level of the world must be in the dictionary, or the indexer throws
        // KeyNotFoundException.
        for (int levelNum = levelInfo.levelNum+1; levelNum < levelCount[levelInfo.worldNum]; levelNum++)
        {
            LevelInfo li = new LevelInfo(levelInfo.worldNum, levelNum);
            Blueprint blueprint = _blueprints[li];
            li.levelNum--;
            SetNewPositionForBlueprint(blueprint, li);
        }
        // After the shifts the last file duplicates the new last level, so that file is the one
        // deleted.
        LevelInfo newLi = new LevelInfo(levelInfo.worldNum, levelCount[levelInfo.worldNum] - 1);
        LevelLoaderSaver.DeleteLevelFile(newLi.worldNum, newLi.levelNum);
        _loadedLevels.Remove(newLi);
        levelCount[levelInfo.worldNum]--;
    }

    private static void SetNewPositionForBlueprint(Blueprint blueprint, LevelInfo newInfo)
    {
        // The old file is not removed here; the next shift or the final delete overwrites or
        // removes it.
        _blueprints.Remove(blueprint.levelInfo);
        blueprint.levelInfo = newInfo;
        _blueprints.Add(blueprint.levelInfo, blueprint);
        SaveChangesToBlueprint(blueprint);
    }

    /// <summary>
    /// Appends a copy at the end of the target world; a worldNum equal to worldCount creates that
    /// world first. For example, if world 1 holds 3 levels, the copy is saved as 1/3 and the count
    /// becomes 4.
    /// </summary>
    private static Blueprint CopyToWorld(Blueprint blueprint, int worldNum)
    {
        if (worldNum < 0 || worldNum > worldCount)
        {
            Debug.LogError("World " + worldNum + " is two above the count. Can't copy to it.");
        }
        else if (worldNum == worldCount)
        {
            CreateNewWorld();
        }
        LevelInfo tempInfo = blueprint.levelInfo;
        LevelInfo newInfo = new LevelInfo(worldNum, levelCount[worldNum]);
        blueprint.levelInfo = newInfo;
        SaveChangesToBlueprint(blueprint);
        levelCount[worldNum]++;
        // The source object is still the dictionary value under its old key, so its levelInfo is
        // restored after the write.
        blueprint.levelInfo = tempInfo;
        // Reloading from the new file gives the copy its own object, which LoadBlueprintFromFile
        // caches under the new key.
        Blueprint newBlueprint = LoadBlueprintFromFile(newInfo);
        return newBlueprint;
    }

    private static Blueprint CreateNewBlueprint(int worldNum)
    {
        return null;
    }

    public static void DuplicateBlueprint(LevelInfo levelInfo)
    {
        bool foundBlueprint = _blueprints.TryGetValue(levelInfo, out Blueprint blueprint);
        if (!foundBlueprint)
        {
            Debug.LogError("Blueprint doesn't exist.");
        }
        CopyToWorld(blueprint, levelInfo.worldNum);
    }
    
    /// <summary>
    /// The new world takes the current worldCount as its number, and every held world info is
    /// rewritten, not only the new one.
    /// </summary>
    private static void CreateNewWorld()
    {
        levelCount.Add(0);
        _loadedWorlds.Add(new WorldInfo(worldCount, false));
        LevelLoaderSaver.SaveAllWorlds(_loadedWorlds);
        worldCount++;
    }

    public static WorldInfo GetWorldInfo(int worldNum)
    {
        if (_loadedWorlds[worldNum].worldNum != worldNum)
        {
            Debug.LogError("World nums don't match");
        }
        return _loadedWorlds[worldNum];
    }

    public static void UpdateWorldsFromResources()
    {
        WorldPack worldPack = LevelLoaderSaver.LoadAllWorldsFromResources();
        UpdateAllWorlds(worldPack);
    }

    public static void UpdateAllWorlds(WorldPack worldPack)
    {
        // Nothing is written unless the source pack is strictly newer than the held pack info.
        if (worldPack.worldPackInfo.modified <= _worldPackInfo.modified)
        {
            Debug.LogFormat("Did not update world pack. Source was not newer");
            return;
        }
        int count = 0;
        foreach (World world in worldPack.worlds)
        {
            // A custom world whose folder already exists keeps its folder and levels untouched.
            if (world.worldInfo.isCustomWorld && LevelLoaderSaver.WorldFolderExists(world.worldInfo.worldNum))
            {
                continue;
            }
            // Every other world's folder is deleted and recreated, so no level file remains and
            // UpdateBlueprintFile writes and counts each of its blueprints.
            if (LevelLoaderSaver.WorldFolderExists(world.worldInfo.worldNum))
            {
                LevelLoaderSaver.DeleteWorldFolder(world.worldInfo.worldNum);
            }
            LevelLoaderSaver.CreateWorldFolder(world.worldInfo.worldNum);
            LevelLoaderSaver.SaveWorldToFile(world.worldInfo);
            LevelLoaderSaver.SaveWorldToFile(world.worldInfo);
            foreach (Blueprint blueprint in world.blueprints)
            {
                if (UpdateBlueprintFile(blueprint))
                {
                    count++;
                }
            }
        }
        // The source pack info is written to disk, but _worldPackInfo is not changed here; the
        // constructor assigns or reloads it after this call.
        LevelLoaderSaver.SaveWorldPackInfoToFile(worldPack.worldPackInfo);
        Debug.LogFormat("Updated {0} blueprint files", count);
    }
}
