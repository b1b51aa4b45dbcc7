using System;
using UnityEngine;

// Knows which comic comes before which level, and opens the comic scene when play arrives at it
public class ComicLoader : MonoBehaviour
{
    public static ComicLoader instance;
    public static event Action OnComicProgressionReady;

    [Header("Assets")]
    public SceneSO levelScene;
    public SceneSO comicScene;
    public ComicSO[] comics;

    public ComicSO currentComic { get; private set; }

    // The level the last comic came before, and how many levels follow it until the next comic
    public int previousComicLevel { get; private set; }
    public int numberOfLevelsInSequence { get; private set; }

    // The level that play last arrived at
    private LevelInfo _arrivedLevel;

    private void Awake()
    {
        instance = this;
    }

    private void OnEnable()
    {
        SceneBehaviour.OnLoadComplete += HandleLoadComplete;
        SceneBehaviour.OnUnloadComplete += HandleUnloadComplete;
    }

    private void OnDisable()
    {
        SceneBehaviour.OnLoadComplete -= HandleLoadComplete;
        SceneBehaviour.OnUnloadComplete -= HandleUnloadComplete;
    }

    private void HandleLoadComplete(SceneSO sceneSO)
    {
        if (sceneSO == levelScene)
        {
            OpenComicIfAny();
        }
    }

    private void HandleUnloadComplete(SceneSO sceneSO)
    {
        if (sceneSO == comicScene)
        {
            MakeProgression();
        }
        // Next moved play on to another level while a scene covered the level
        else if (SceneBehaviour.current.mySceneSO == levelScene && !CurrentLevel.levelInfo.Equals(_arrivedLevel))
        {
            OpenComicIfAny();
        }
    }

    // A comic is shown before its level until that level is completed
    private void OpenComicIfAny()
    {
        var levelInfo = _arrivedLevel = CurrentLevel.levelInfo;
        var comic = Array.Find(comics, c => c.beforeLevel.Equals(levelInfo));
        if (comic && !ProgressLoaderSaver.GetLevelProgress(levelInfo).levelStats.isCompleted)
        {
            currentComic = comic;
            SceneLoader.instance.LoadScene(comicScene);
        }
    }

    private void MakeProgression()
    {
        var levelInfo = currentComic.beforeLevel;
        previousComicLevel = levelInfo.levelNum;
        numberOfLevelsInSequence = BlueprintHolder.levelCount[levelInfo.worldNum] - previousComicLevel;
        foreach (var comic in comics)
        {
            var comicLevel = comic.beforeLevel;
            if (comicLevel.worldNum == levelInfo.worldNum && comicLevel.levelNum > previousComicLevel)
            {
                numberOfLevelsInSequence = Mathf.Min(numberOfLevelsInSequence, comicLevel.levelNum - previousComicLevel);
            }
        }
        if (OnComicProgressionReady != null) OnComicProgressionReady();
    }
}
