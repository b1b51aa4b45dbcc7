/*
 * Content of the level scene. Showing it sets the world's audio state and turns the music on;
 * hiding it does nothing. Neither returns anything to wait on.
 */
using UnityEngine;

public class InSceneLevel : InScene
{
    public static InSceneLevel instance;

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
        // The bubble is respawned only when NextLevel reports that there is a next level.
        if (CurrentLevel.NextLevel())
        {
            BubbleSpawnController.instance.ScheduleRespawn();
        }
    }
}
