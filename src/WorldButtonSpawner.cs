/*
 * Creates one world panel for each unlocked world and has each panel fill in its level buttons.
 * Redraw runs as a coroutine. It clears all panels, works out how many worlds to show and spawns
 * them. It then redraws their buttons, yielding a frame every spawnRate worlds, and fires
 * OnDidRedraw two frames after the last one. Panels and their root objects are tracked in two
 * parallel lists that Clear empties together.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WorldButtonSpawner : MonoBehaviour
{
    public GameObject worldButtonPrefab;
    public bool hideCustomLevels;
    public SwipeWorlds swipeWorlds;
    public static event Action OnDidRedraw;

    
    private List<LevelButtonSpawner> _levelButtonSpawners = new List<LevelButtonSpawner>();
    private List<GameObject> _levelButtonSpawnerGameObjects = new List<GameObject>();
    
    public int spawnRate = 5;

    private void MakeLevelButtonSpawners()
    {
        // RedrawCr calls Clear first, so Count is 0 here; the start is 0, or 1 when custom levels
        // are hidden, which skips world 0.
        int startIndex = _levelButtonSpawners.Count + (hideCustomLevels ? 1 : 0);
        
        int numWorlds;
        if (DeveloperMode.isDevMode)
        {
            numWorlds = BlueprintHolder.worldCount;
        }
        else
        {
            // A world opens once the world before it is fully completed. If world 3 is the highest
            // completed, the limit becomes 5 and worlds up to 4 show; with none completed, only
            // indexes below 2 show.
            int worldIndexLimit = 2;
            for (int i = startIndex; i < BlueprintHolder.worldCount; i++)
            {
                if (ProgressLoaderSaver.GetWorldProgress(i).levelsCompleted >= BlueprintHolder.levelCount[i])
                {
                    worldIndexLimit = i + 2;
                }
            }
            
            // The count is also capped by the feature's last world and by the blueprint world
            // count.
            numWorlds = Mathf.Min(new int[]
            {
                FeaturesManager.instance.lastWorld + 1,
                BlueprintHolder.worldCount,
                worldIndexLimit
            });
            
        }
   
        for (int worldNum = startIndex; worldNum < numWorlds; worldNum++)
        {
            GameObject levelButtonGameObject = Instantiate(worldButtonPrefab, transform);
            // The spawner can sit on a child of the prefab root, so the root is stored separately
            // and destroyed on its own.
            LevelButtonSpawner levelButtonSpawner = levelButtonGameObject.GetComponentInChildren<LevelButtonSpawner>();
            levelButtonSpawner.Initialize(worldNum, this);
            _levelButtonSpawners.Add(levelButtonSpawner);
            _levelButtonSpawnerGameObjects.Add(levelButtonGameObject);
        }
    }

    public LevelButtonSpawner GetLevelButtonSpawner(int worldNum)
    {
        for (int i = 0; i < _levelButtonSpawners.Count; i++)
        {
            if (_levelButtonSpawners[i].worldNum == worldNum)
            {
                return _levelButtonSpawners[i];
            }
        }

        // Returns null when that world was not spawned.
        return null;
    }

    public Coroutine Redraw()
    {
        return StartCoroutine(RedrawCr());
    }

    private System.Collections.IEnumerator RedrawCr()
    {
        BlueprintToSprite.ResetCount();
        Clear();
        MakeLevelButtonSpawners();
        
        for (int i = 0; i < _levelButtonSpawners.Count; i++)
        {
            LevelButtonSpawner lbs = _levelButtonSpawners[i];
            lbs.Redraw();

            // With the default rate of 5, the coroutine yields after the worlds at indexes 5, 10
            // and so on, spreading the work over frames.
            if (i > 0 && i % spawnRate == 0)
            {
                yield return null;
            }
        }

        yield return null;
        yield return null;
        
        if (OnDidRedraw != null)
        {
            OnDidRedraw();
        }
    }

    public void Clear()
    {
        foreach (var lbs in _levelButtonSpawners)
        {
            // Each spawner destroys its own buttons before the panel objects are destroyed below.
            lbs.Clear();
        }
        _levelButtonSpawners.Clear();
        
        foreach (var lbsGo in _levelButtonSpawnerGameObjects)
        {
            Destroy(lbsGo);
        }
        _levelButtonSpawnerGameObjects.Clear();
    }
}
