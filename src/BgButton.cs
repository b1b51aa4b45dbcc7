/*
 * Slides the pause panel out, then asks the scene loader to go back.
 */
using UnityEngine;

public class BgButton : MonoBehaviour
{
    [Header("References")]
    public PauseAnimation pauseAnimation;
    
    public void Click() {
        pauseAnimation.Retract(() => {
            SceneLoader.instance.Back();
        });
    }
}
