using UnityEngine;

// The analytics service is not part of this build: screen events are logged, unless the player opted out
public class AnalyticsManager : MonoBehaviour
{
    public static AnalyticsManager instance;

    private void Awake()
    {
        instance = this;
    }

    public void ScreenEvent(string screenName)
    {
        if (PlayerPrefs.GetInt("FacebookOptOut", 0) == 1)
        {
            return;
        }
        Debug.Log("Analytics.ScreenEvent " + screenName);
    }
}
