/*
 * Restarts the level or moves to the next one, then slides the pause panel out and goes back.
 * Clicks are ignored while the scene loader is working, and audio damping is switched off first.
 */
using DG.Tweening;
using UnityEngine;

public class ReplayButton : MonoBehaviour
{
    public bool doGotoNextLevel;
    public PauseAnimation pauseAnimation;
    
    public void Click() {
        if (SceneLoader.instance.isWorking) return;
        Audio.State("state_damp", "false");
        Audio.Event("ui_pop_up");
        transform.DOPunchScale(-0.07f * Vector3.one, 0.1f, 10).SetUpdate(true);
        if (doGotoNextLevel) {
            if (InSceneLevel.instance) InSceneLevel.instance.GotoNextLevel();
        } else {
            if (BubbleSpawnController.instance) {
                Audio.Event("lvl_begin");
                BubbleSpawnController.instance.ScheduleRespawn();
            }
        }
        pauseAnimation.Retract(() => {
            SceneLoader.instance.Back();
        });
    }
}
