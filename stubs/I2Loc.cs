// Working replacement for I2 Localization's runtime (I2.Loc): the current language, kept in
// PlayerPrefs for the next start, whose change raises OnLocalizeEvent so that localized UI
// redraws, and the Localize component.
using UnityEngine;

namespace I2.Loc
{
    public delegate void OnLocalizeCallback();

    public static class LocalizationManager
    {
        const string Key = "language";
        public static event OnLocalizeCallback OnLocalizeEvent;

        public static string CurrentLanguage
        {
            get => PlayerPrefs.GetString(Key, "English");
            set
            {
                if (CurrentLanguage == value) return;
                PlayerPrefs.SetString(Key, value);
                OnLocalizeEvent?.Invoke();
            }
        }
    }

    public class Localize : MonoBehaviour { }
}
