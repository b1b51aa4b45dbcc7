/*
 * One level tile in the level-select grid. A LevelButtonSpawner calls Initialize with the world
 * and level. Redraw then picks a mode, sets sprites and colors by world index, and uses saved
 * progress to decide whether the level is locked. All tiles share one static selectedLevelButton:
 * Select deselects the previous one, and only the selected tile reads controller input in Update,
 * moving the selection within its world or to a neighbouring world and swiping the view along.
 * Clicking the already selected tile loads the level scene, or the builder scene in dev or custom
 * mode.
 */
using System;
using System.Collections;
using DG.Tweening;
using Rewired;
using UnityEngine;
using UnityEngine.UI;

public class LevelButton : MonoBehaviour
{
    /// <summary>
    /// Set in Redraw: dev when developer mode is on, custom for a custom world, none otherwise. Any
    /// value other than none never locks the tile and makes a confirmed click load the builder
    /// scene.
    /// </summary>
    public enum DevMode
    {
        none,
        custom,
        dev
    }

    /// <summary>
    /// Raised by Select once this tile has become the selected one.
    /// </summary>
    public static event System.Action<LevelButton> OnSelectNew;
    /// <summary>
    /// Shared by all tiles; only this tile handles controller input, and Click treats a press on it
    /// as confirmation.
    /// </summary>
    public static LevelButton selectedLevelButton;
    /// <summary>
    /// Unscaled time of the last accepted stick move, shared by all tiles, with -1 meaning the
    /// stick is centred. A fresh push stores a time 0.15 seconds ahead. The first repeat therefore
    /// comes after about 0.28 seconds vertically (0.15 + 0.13) or 0.35 seconds horizontally, and
    /// later repeats every 0.13 or 0.2 seconds.
    /// </summary>
    static float _lastControllerInput;
    
    public float selectScale;
    public float selectTime;

    [Header("Assets")] 
    public SceneSO levelScene;
    public SceneSO builderScene;
    public Sprite[] worldSprites;
    public Sprite[] worldStars;
    public Color[] worldColors;
    public BlueprintToSpriteOptionsSO blueprintToSpriteOptions;
    public Sprite playSprite;
    public Sprite lonelynessSprite;

    [Header("References")]
    public GameObject devButtons;
    public GameObject customButtons;
    public Image silhuetteImage;
    public Image playImage;
    public Transform playImageContainer;
    public Image lockedImage;
    public Image buttonImage;
    public Image starImage;
    public Image selectedImage;
    public Text levelText;

    private LevelInfo _levelInfo;
    private DevMode _devMode;
    private LevelProgress _levelProgress;
    private LevelButtonSpawner _levelButtonSpawner;
    private RectTransform _rectTransform;
    private int _removeButton;
    private bool _isLocked;
    private Rewired.Player _player;

    public LevelInfo levelInfo
    {
        get { return _levelInfo; }
        private set { _levelInfo = value; }
    }

    /// <summary>
    /// Generated in RedrawSpriteCr, which only the unlocked branches of UpdateProgressStatus start.
    /// </summary>
    public Sprite silhuetteSprite { get; private set; }

    void Awake()
    {
        _player = ReInput.players.GetPlayer(0);
        _rectTransform = GetComponent<RectTransform>();
    }

    void Update()
    {
        // Only the selected tile reads input, so one stick push moves the selection once rather
        // than once per tile.
        if (selectedLevelButton != this) return;
        
        //controllerstuff
        if (new Vector2(_player.GetAxisRaw("X"), _player.GetAxisRaw("Y")).magnitude < 0.3f)
        {
            // With the stick near the centre, the next push is accepted immediately.
            _lastControllerInput = -1;
        }
        // Stick down selects the next level in this world and wraps to level 0 when no button
        // exists. A locked target is not selected, but the repeat timer still advances.
        if (_player.GetAxisRaw("Y") < -0.3f && (Time.unscaledTime - _lastControllerInput > .13))
        {
            var levelToSelect = new LevelInfo(_levelInfo.worldNum, _levelInfo.levelNum + 1);
            var levelButton = _levelButtonSpawner.GetLevelButton(levelToSelect);
            if (!levelButton)
            {
                levelToSelect = new LevelInfo(_levelInfo.worldNum, 0);
                levelButton = _levelButtonSpawner.GetLevelButton(levelToSelect);
            }
            if (levelButton && !levelButton._isLocked)
            {
                levelButton.Select();
                _levelButtonSpawner.worldButtonSpawner.swipeWorlds.SwipeTo(levelToSelect, true);
            }
            
            _lastControllerInput = (_lastControllerInput < 0 ? 0.15f + Time.unscaledTime : Time.unscaledTime);
        } // scroll up
        else if (_player.GetAxisRaw("Y") > 0.3f && (Time.unscaledTime - _lastControllerInput > .13))
        {
            // Stick up selects the previous level and wraps to numLevelsInWorld - 1; from level 0
            // with 10 levels per world, level -1 has no button, so level 9 is tried.
            var levelToSelect = new LevelInfo(_levelInfo.worldNum, _levelInfo.levelNum - 1);
            var levelButton = _levelButtonSpawner.GetLevelButton(levelToSelect);
            if (!levelButton)
            {
                levelToSelect = new LevelInfo(_levelInfo.worldNum, FeaturesManager.instance.numLevelsInWorld - 1);
                levelButton = _levelButtonSpawner.GetLevelButton(levelToSelect);
            }
            if (levelButton && !levelButton._isLocked)
            {
                levelButton.Select();
                _levelButtonSpawner.worldButtonSpawner.swipeWorlds.SwipeTo(levelToSelect, true);
            }
            
            _lastControllerInput = (_lastControllerInput < 0 ? 0.15f + Time.unscaledTime : Time.unscaledTime);
        } // scroll down
        else if (_player.GetAxisRaw("X") < -0.3f && (Time.unscaledTime - _lastControllerInput > .2))
        {
            // Sideways moves keep the level number in the neighbouring world. If that tile is
            // locked, level 0 of that world is chosen instead. Nothing is selected when the world
            // or the level has no button.
            var levelToSelect = new LevelInfo(_levelInfo.worldNum - 1, _levelInfo.levelNum);
            var spawner = _levelButtonSpawner.worldButtonSpawner.GetLevelButtonSpawner(levelToSelect.worldNum);
            LevelButton levelButton = null;
            if (spawner)
            {
                levelButton = spawner.GetLevelButton(levelToSelect);
            }
            if (levelButton)
            {
                if(levelButton._isLocked)
                {
                    levelToSelect = new LevelInfo(levelToSelect.worldNum, 0);
                    levelButton = spawner.GetLevelButton(levelToSelect);
                }
                levelButton.Select();
                _levelButtonSpawner.worldButtonSpawner.swipeWorlds.SwipeTo(levelToSelect, false);
            }
            
            _lastControllerInput = (_lastControllerInput < 0 ? 0.15f + Time.unscaledTime : Time.unscaledTime);
        } // scroll left
        else if (_player.GetAxisRaw("X") > 0.3f && (Time.unscaledTime - _lastControllerInput > .2))
        {
            // Mirrors the left branch with worldNum + 1.
            var levelToSelect = new LevelInfo(_levelInfo.worldNum + 1, _levelInfo.levelNum);
            var spawner = _levelButtonSpawner.worldButtonSpawner.GetLevelButtonSpawner(levelToSelect.worldNum);
            LevelButton levelButton = null;
            if (spawner)
            {
                levelButton = spawner.GetLevelButton(levelToSelect);
            }
            if (levelButton)
            {
                if(levelButton._isLocked)
                {
                    levelToSelect = new LevelInfo(levelToSelect.worldNum, 0);
                    levelButton = spawner.GetLevelButton(levelToSelect);
                }
                levelButton.Select();
                _levelButtonSpawner.worldButtonSpawner.swipeWorlds.SwipeTo(levelToSelect, false);
            }
            _lastControllerInput = (_lastControllerInput < 0 ? 0.15f + Time.unscaledTime : Time.unscaledTime);
        } // scroll right
        else if (_player.GetButtonDown("A"))
        {
            // Only the selected tile gets here, so Click takes its loading branch unless the
            // loader is busy or the tile is locked.
            Click();
        } // click
    }

    /// <summary>
    /// Stores only the coordinates and the owning spawner, which controller navigation and the
    /// editing methods use. Redraw builds the visuals and the lock state.
    /// </summary>
    public void Initialize(int worldNum, int levelNum, LevelButtonSpawner levelButtonSpawner)
    {
        _levelInfo.worldNum = worldNum;
        _levelInfo.levelNum = levelNum;

        _levelButtonSpawner = levelButtonSpawner;
    }

    /// <summary>
    /// Developer mode is checked first, so a custom world in developer mode shows the dev buttons,
    /// not the custom ones.
    /// </summary>
    public void Redraw()
    {
        if (DeveloperMode.isDevMode)
        {
            _devMode = DevMode.dev;
        }
        else if (BlueprintHolder.GetWorldInfo(levelInfo.worldNum).isCustomWorld)
        {
            _devMode = DevMode.custom;
        }
        else
        {
            _devMode = DevMode.none;
        }
        
        devButtons.SetActive(_devMode == DevMode.dev);
        customButtons.SetActive(_devMode == DevMode.custom);
        
        UpdateProgressStatus();

        // levelNum is zero-based, so level 0 is labelled 1.
        levelText.text = (levelInfo.levelNum + 1).ToString();

        // Each per-world array lookup is skipped when the array is too short for worldNum, leaving
        // the previous sprite or color in place.
        if (worldSprites.Length > levelInfo.worldNum)
        {
            buttonImage.sprite = worldSprites[levelInfo.worldNum];
        }

        if (worldColors.Length > levelInfo.worldNum)
        {
            levelText.color = worldColors[levelInfo.worldNum];
            var selectedColor = worldColors[levelInfo.worldNum];
            // The highlight takes the world color at zero alpha; Select fades it to 1 and Deselect
            // back to 0.
            selectedColor.a = 0;
            selectedImage.color = selectedColor;
        }

        if (worldStars.Length > levelInfo.worldNum)
        {
            starImage.sprite = worldStars[levelInfo.worldNum];
        }
    }

    /// <summary>
    /// Branches are tested in order and the first match wins. They are: dev or custom mode; a
    /// completed level (the only case that shows the star); world 1 level 0; the first level of a
    /// world whose previous world's last level is completed; and a level whose predecessor in the
    /// same world is completed. Anything else is locked and generates no silhouette.
    /// </summary>
    void UpdateProgressStatus()
    {
        _levelProgress = ProgressLoaderSaver.GetLevelProgress(levelInfo);

        // Reset on every redraw so a level unlocked since the last redraw is no longer treated as
        // locked.
        _isLocked = false;
        
        if (_devMode != DevMode.none)
        {
            starImage.enabled = false;
            StartCoroutine(RedrawSpriteCr());
        }
        // completed
        else if (_levelProgress.levelStats.isCompleted)
        {
            starImage.enabled = true;
            StartCoroutine(RedrawSpriteCr());
            
        }
        // first level
        else if(levelInfo.levelNum == 0 && levelInfo.worldNum == 1)
        {
            starImage.enabled = false;
            StartCoroutine(RedrawSpriteCr());
            
        }
        // next level
        else if (levelInfo.levelNum == 0 && ProgressLoaderSaver.GetLevelProgress(new LevelInfo(levelInfo.worldNum - 1, BlueprintHolder.levelCount[levelInfo.worldNum - 1] - 1)).levelStats.isCompleted )
        {
            // World 2 level 0 with levelCount[1] = 8 unlocks once world 1 level 7 is completed.
            starImage.enabled = false;
            StartCoroutine(RedrawSpriteCr());
        }
        else if ( ProgressLoaderSaver.GetLevelProgress(new LevelInfo(levelInfo.worldNum, levelInfo.levelNum - 1)).levelStats.isCompleted)
        {
            // World 3 level 4 unlocks once world 3 level 3 is completed.
            starImage.enabled = false;
            StartCoroutine(RedrawSpriteCr());
        }
        // locked
        else
        {
            // A locked tile cannot be reached by vertical stick moves, and Click only plays the
            // lock feedback for it.
            _isLocked = true;
            starImage.enabled = false;
            lockedImage.enabled = true;
        } 
    }

    /// <summary>
    /// Waits one frame, then generates the silhouette from this level's blueprint. In normal mode,
    /// the tile that matches CurrentLevel selects itself and swipes the view to it, which is how
    /// the saved current level is highlighted after a redraw.
    /// </summary>
    IEnumerator RedrawSpriteCr()
    {
        yield return null;

        silhuetteImage.sprite = silhuetteSprite = BlueprintToSprite.Generate(BlueprintHolder.GetBlueprint(new LevelInfo(levelInfo.worldNum, levelInfo.levelNum)), blueprintToSpriteOptions);
        silhuetteImage.color = Color.white;
        
        if (_devMode == DevMode.none)
        {
            if (CurrentLevel.levelInfo.Equals(_levelInfo))
            {
                Select();
                _levelButtonSpawner.worldButtonSpawner.swipeWorlds.SwipeTo(_levelInfo, false);
            }
        }
    }

    /// <summary>
    /// Ignored while the scene loader is busy. A locked tile only plays the lock sound and a
    /// rotation punch. Otherwise the first click selects the tile, and a click on the already
    /// selected tile loads a scene.
    /// </summary>
    public void Click()
    {
        if(SceneLoader.instance.isWorking)
            return;
            
        if (_isLocked)
        {
            Audio.Event("ui_lock_locked");
            
            lockedImage.transform.DOPunchRotation(30 * Vector3.forward, 0.5f, 10, 1);
			return;
        }
        
        // Finishes any running tween on the play image first, so the new punch starts from its
        // resting scale.
        playImage.transform.DOComplete();
        playImage.transform.DOPunchScale(-0.1f * Vector3.one, 0.1f, 10, 1);
       
        // The current level is set on every unlocked click, before a scene is loaded.
        CurrentLevel.SetLevel(levelInfo);
        
        if (selectedLevelButton == this)
        {
            Audio.Event("ui_select_general");
            
            if (_devMode != DevMode.none)
            {
                SceneLoader.instance.LoadScene(builderScene);
            }
            else
            {
                SceneLoader.instance.LoadScene(levelScene);
            }
        }
        else
        {
            Select();
        }
    }

    /// <summary>
    /// Deselects the previous holder first, so only one tile at a time is scaled up and highlighted
    /// through Select. The silhouette is hidden and the play button is shown in its place.
    /// </summary>
    public void Select()
    {
        if (selectedLevelButton)
        {
            selectedLevelButton.Deselect();
        }
        
        Audio.Event("ui_select_general");
            
        selectedLevelButton = this;
        selectedImage.DOFade(1, selectTime);
        transform.DOScale(selectScale, selectTime);
        silhuetteImage.enabled = false;
        playImageContainer.gameObject.SetActive(true);
        UpdatePlayButtonSprite();
        playImage.transform.DOComplete();
        playImage.transform.DOPunchScale(0.2f * Vector3.one, 0.2f, 10, 1);

        if (OnSelectNew != null)
            OnSelectNew(this);
    }

    public void UpdatePlayButtonSprite()
    {
        // In challenge play type the button shows lonelynessSprite instead of the normal play
        // icon.
        playImage.sprite = CurrentLevel.playType == PlayType.challenge ? lonelynessSprite : playSprite;
    }

    /// <summary>
    /// Clears the shared selection whichever tile it is called on, then reverses the Select
    /// visuals.
    /// </summary>
    public void Deselect()
    {
        selectedLevelButton = null;
        selectedImage.DOFade(0, selectTime);
        transform.DOScale(1, selectTime);
        silhuetteImage.enabled = true;
        playImageContainer.gameObject.SetActive(false);
    }
    
    /// <summary>
    /// Swaps this blueprint with its neighbour in the same world and redraws both tiles. The
    /// neighbour tile is taken as the adjacent sibling under the same parent, so sibling order has
    /// to match level order. Does nothing when no level exists on that side.
    /// </summary>
    public void MoveLevel(bool moveLeft)
    {
        var otherLevelInfo = new LevelInfo(levelInfo.worldNum, moveLeft ? levelInfo.levelNum - 1 : levelInfo.levelNum + 1);
        if (!BlueprintHolder.DoesLevelExist(otherLevelInfo))
        {
            return;
        }
        BlueprintHolder.SwapBlueprints(levelInfo, otherLevelInfo);
        Redraw();
        transform.parent.GetChild(transform.GetSiblingIndex() + (moveLeft ? -1 : 1)).GetComponent<LevelButton>().Redraw();
    }

    public void Remove()
    {
        // Counts presses: the blueprint is deleted on the third press and on every later one, and
        // the count is never reset.
        _removeButton++;
        if (_removeButton > 2)
        {
            BlueprintHolder.DeleteBlueprint(levelInfo);
            _levelButtonSpawner.Redraw();
        }
    }

    public void MoveWorld(bool moveLeft)
    {
        // Moves the blueprint into the neighbouring world and redraws through RedrawAll, where the
        // in-world edits use Redraw.
        BlueprintHolder.MoveBlueprintToWorld(levelInfo, levelInfo.worldNum + (moveLeft ? -1 : 1));
        _levelButtonSpawner.RedrawAll();
    }

    public void Duplicate()
    {
        BlueprintHolder.DuplicateBlueprint(levelInfo);
        _levelButtonSpawner.Redraw();
    }
}
