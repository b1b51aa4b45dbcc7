/*
 * Developer toggle button that hides itself, its panel and its label on Awake. Click then flips
 * the panel's visibility and makes the label match it.
 */
using UnityEngine;
using UnityEngine.UI;

public class DevButton : MonoBehaviour
{
    [Header("References")]
    public GameObject devPanel;

    public Text buttonText;

    private void Awake()
    {
        devPanel.SetActive(false);
        buttonText.enabled = false;
        gameObject.SetActive(false);
    }

    public void Click()
    {
        devPanel.SetActive(!devPanel.activeInHierarchy);
        // The label follows the panel's actual state, so the two stay in step even if the panel
        // was changed elsewhere.
        buttonText.enabled = devPanel.activeInHierarchy;
    }
}
