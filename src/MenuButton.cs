/*
 * Loads the level select scene without a transition when clicked.
 */
using UnityEngine;

public class MenuButton : MonoBehaviour
{
    public SceneSO levelSelectScene;

    public void Click() {
        SceneLoader.instance.LoadScene(levelSelectScene, false);
    }
}
