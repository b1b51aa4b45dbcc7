/*
 * Turns a game object on or off depending on whether a given scene is loaded, or the reverse when
 * inverselyDependent is set. It rechecks on enable and whenever any scene finishes loading or
 * unloading.
 */
using UnityEngine;

public class SceneTreeDependent : MonoBehaviour
{
    public GameObject sceneDependentGameObject;
    public SceneSO dependOnSceneSO;
    public bool inverselyDependent;
    
    private void OnEnable() {
        SceneBehaviour.OnLoadComplete += HandleSceneChange;
        SceneBehaviour.OnUnloadComplete += HandleSceneChange;
        UpdateState();
    }

    private void OnDisable() {
        SceneBehaviour.OnLoadComplete -= HandleSceneChange;
        SceneBehaviour.OnUnloadComplete -= HandleSceneChange;
    }

    private void HandleSceneChange(SceneSO sceneSo) {
        UpdateState();
    }

    private void UpdateState() {
        // The loaded flag is read fresh from the scene registry by build name on every check, not
        // cached.
        var isLoaded = SceneBehaviour.sceneBehaviours[dependOnSceneSO.buildName].isLoaded;
        var isActive = inverselyDependent ? !isLoaded : isLoaded;
        sceneDependentGameObject.SetActive(isActive);
    }
}
