/*
 * Settings overlay state. It toggles its canvas and, when a ShotTimeManager exists, passes the
 * visibility flag to StartStopTime. It also turns the audio damp state on while shown and off when
 * hidden.
 */
using UnityEngine;

public class InSceneSettings : InScene
{
    public GameObject canvas;
    
    public override Coroutine SetVisibility(bool setVisible)
    {
        canvas.SetActive(setVisible);
        if(ShotTimeManager.instance)
            ShotTimeManager.instance.StartStopTime(setVisible);
        if (setVisible)
        {
            Audio.Event("ui_pause_options");
            Audio.State("state_damp", "true");
        }
        else
        {
            Audio.State("state_damp", "false");
        }
        
        return null;
    }
}
