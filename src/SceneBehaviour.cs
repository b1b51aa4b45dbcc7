using System;
using System.Collections.Generic;
using UnityEngine;

// One per scene: the scene's SceneSO, its InScene and whether it is open
public class SceneBehaviour : MonoBehaviour
{
    public static SceneBehaviour current;
    public static Dictionary<string, SceneBehaviour> sceneBehaviours = new Dictionary<string, SceneBehaviour>();
    public static Action<SceneSO> OnLoadComplete;
    public static Action<SceneSO> OnUnloadComplete;

    public SceneSO mySceneSO;
    public InScene inScene;
    public bool isLoaded;

    private void Awake()
    {
        if (mySceneSO)
        {
            sceneBehaviours[mySceneSO.buildName] = this;
        }
    }
}
