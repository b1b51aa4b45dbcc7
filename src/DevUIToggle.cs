/*
 * A setter-only property, bound from the UI, that shows or hides the developer UI.
 */
using UnityEngine;

public class DevUIToggle : MonoBehaviour
{

    public bool Change
    {
        set { DeveloperMode.HideUI(value); }
    }
}
