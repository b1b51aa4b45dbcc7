using System.Collections;
using UnityEngine;

public class InSceneLevel : InScene
{
    public static InSceneLevel instance;

    public SceneSO endScene;

    private void Awake()
    {
        instance = this;
    }

    public override Coroutine SetVisibility(bool setVisible)
    {
        if (setVisible)
        {
            Audio.State("state_world", "world_" + CurrentLevel.levelInfo.worldNum);
            Audio.SetMusic(true);
        }
        return null;
    }

    public void GotoNextLevel()
    {
        if (CurrentLevel.NextLevel())
        {
            BubbleSpawnController.instance.ScheduleRespawn();
        }
        else
        {
            StartCoroutine(GotoEndCr());
        }
    }

    // After the last level the end scene opens, once the level is on top again
    private IEnumerator GotoEndCr()
    {
        while (SceneBehaviour.current.inScene != this || SceneLoader.instance.isWorking)
        {
            yield return null;
        }
        SceneLoader.instance.LoadScene(endScene);
    }
}
