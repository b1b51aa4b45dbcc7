/*
 * Shows one language name. When clicked, it makes that language the current localization language,
 * with a shrinking punch and a select sound.
 */
using DG.Tweening;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class ChooseLanguageButton : MonoBehaviour
{
    private string _language;
    public Text text;
    
    public void Init(string language) {
        _language = language;
        text.text = language;
    }

    public void Click() {
        LocalizationManager.CurrentLanguage = _language;
        transform.DOPunchScale(-0.07f * Vector3.one, 0.1f, 10, 1);
        Audio.Event("ui_select_general");
    }
}
