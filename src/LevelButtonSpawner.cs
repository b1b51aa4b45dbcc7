/*
 * Builds the column of level buttons for one world. Initialize must run before Redraw, because
 * Redraw uses the stored worldNum both to bound its loop and to hand to each button. Awake creates
 * the list that Redraw fills and Clear empties. Each button gets a back reference to this spawner,
 * and RedrawAll passes the request up to the owning WorldButtonSpawner, which rebuilds every
 * world.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LevelButtonSpawner : MonoBehaviour
{
    [Header("Assets")]
    public GameObject buttonPrefab;
    public Sprite[] worldBackgroundSprites;

    [Header("References")]
    public Image bgImage;
    
    public int worldNum { get; private set; }

    private List<LevelButton> _levelButtons;
    [HideInInspector] public WorldButtonSpawner worldButtonSpawner;

    private void Awake()
    {
        _levelButtons = new List<LevelButton>();
    }

    public void Initialize(int worldNum, WorldButtonSpawner worldButtonSpawner, bool isDisabled = false)
    {
        this.worldNum = worldNum;
        this.worldButtonSpawner = worldButtonSpawner;
        // A world with no matching sprite keeps whatever background bgImage already had.
        if (worldBackgroundSprites.Length > worldNum)
        {
            bgImage.sprite = worldBackgroundSprites[worldNum];
        }
    }

    public void Redraw()
    {
        Clear();
        // The loop stops at the world's level count and also at numLevelsInWorld unless developer
        // mode is on; for example, 12 levels with a cap of 5 spawn buttons 0 to 4.
        for (int i = 0; 
             i < BlueprintHolder.levelCount[worldNum] && 
             (i < FeaturesManager.instance.numLevelsInWorld || DeveloperMode.isDevMode); 
             i++)
        {
            LevelButton levelButton = Instantiate(buttonPrefab, transform, false).GetComponent<LevelButton>();
            levelButton.Initialize(worldNum, i, this);
            levelButton.Redraw();
            _levelButtons.Add(levelButton);
        }
    }

    public void Clear()
    {
        for (int i = 0; i < _levelButtons.Count; i++)
        {
            Destroy(_levelButtons[i].gameObject);
        }
        _levelButtons.Clear();
    }

    public void RedrawAll()
    {
        worldButtonSpawner.Redraw();
    }

    public LevelButton GetLevelButton(LevelInfo levelInfo)
    {
        // Returns null when no spawned button's levelInfo equals the argument.
        return _levelButtons.Find(x => x.levelInfo.Equals(levelInfo));
    }
}
