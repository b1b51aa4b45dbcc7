/*
 * Level-select scene state. Showing it enables the canvas, then sends a player who has not
 * completed world 1 level 0 straight into the level scene. Otherwise it sets the current level
 * from saved progress, sets the audio states and music, redraws the world buttons and waits for
 * the transition to clear.
 */
using System.Collections;
using UnityEngine;

public class InSceneLevelSelect : InScene
{
    public GameObject canvas;
    public WorldButtonSpawner worldButtonSpawner;
    public SceneSO levelSceneSo;
    
    public override Coroutine SetVisibility(bool setVisible)
    {
        return StartCoroutine(SetVisibilityCr(setVisible));
    }

    IEnumerator SetVisibilityCr(bool setVisible)
    {
        canvas.SetActive(setVisible);
        
        if (setVisible)
        {
            
			LevelInfo firstLevel = new LevelInfo(1, 0);
            
            var levelProgress = ProgressLoaderSaver.GetLevelProgress(firstLevel);
            if (levelProgress.levelStats.isCompleted == false)
            {
                CurrentLevel.SetLevel(firstLevel);
                SceneLoader.instance.LoadScene(levelSceneSo, false);
                // Ends here so no redraw or transition runs while the level scene loads.
                yield break;
            }

            CurrentLevel.SetLevel(ProgressLoaderSaver.GetCurrentLevel());

            Audio.State("state_damp", "false");
            Audio.State("state_world", "ymers_garden");
            Audio.SetMusic(true);
            
            yield return worldButtonSpawner.Redraw();
            yield return TransitionCanvas.instance.ActivateTransition(false);
        }
    }
}
