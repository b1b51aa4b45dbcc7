// Working replacement for I2 Localization's runtime (I2.Loc): the current language, whose
// change raises OnLocalizeEvent so that localized UI redraws, and the Localize component.
namespace I2.Loc
{
    public delegate void OnLocalizeCallback();

    public static class LocalizationManager
    {
        static string _currentLanguage = "English";
        public static event OnLocalizeCallback OnLocalizeEvent;

        public static string CurrentLanguage
        {
            get => _currentLanguage;
            set
            {
                if (_currentLanguage == value) return;
                _currentLanguage = value;
                OnLocalizeEvent?.Invoke();
            }
        }
    }

    public class Localize : UnityEngine.MonoBehaviour { }
}
