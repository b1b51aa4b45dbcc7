/*
 * Splash state. Becoming visible records the time and arms Update, which replaces the scene with
 * sceneToLoad once more than splashTime seconds of scaled time have passed, then disarms so it
 * fires only once.
 */
using UnityEngine;

public class InSceneSplash : InScene
{
    public float splashTime;
    public SceneSO sceneToLoad;

    private float _startTime;
    private bool _ready;
    
    public override Coroutine SetVisibility(bool setVisible)
    {
        if(setVisible)
        {
            _startTime = Time.time;
            _ready = true;
        }
        
        return null;
    }

    void Update()
    {
        if(_ready && Time.time - _startTime > splashTime)
        {
            SceneLoader.instance.ReplaceScene(sceneToLoad);
            _ready = false;
        }
   }
}
