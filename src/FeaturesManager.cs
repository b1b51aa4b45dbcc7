/*
 * The settings asset is loaded from Resources on the first use of instance and then cached. If no
 * asset is found, instance is null and is looked up again on the next use.
 */
using UnityEngine;

// The game's feature settings, shipped as Resources/FeaturesManager
public class FeaturesManager : ScriptableObject
{
    private static FeaturesManager _instance;

    public static FeaturesManager instance
    {
        get
        {
            // Unity's null check also counts a destroyed or unloaded asset as missing.
            if (!_instance)
            {
                _instance = Resources.Load<FeaturesManager>("FeaturesManager");
            }
            return _instance;
        }
    }

    public bool disableCopyLevelsToLocalStorage;
    public bool saveProgressToPlayerPrefs;
    public int numLevelsInWorld;
    public int lastWorld;
    public bool enableChallengeMode;
    public bool allowControllerInput;
}
