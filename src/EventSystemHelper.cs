/*
 * Keeps UI navigation from losing focus. Each frame it remembers the selected object, and if the
 * selection becomes empty it selects that object again. Clear forgets the remembered object, so an
 * empty selection can then persist.
 */
using UnityEngine;
using Rewired;
using UnityEngine.EventSystems;

public class EventSystemHelper : MonoBehaviour
{
    /// <summary>
    /// Static handle to this helper; the most recent Awake overwrites it.
    /// </summary>
    public static EventSystemHelper instance;

    private GameObject _lastSelectedGameObject;

    private void Awake()
    {
        instance = this;
    }

    public void Clear()
    {
        _lastSelectedGameObject = null;
    }

    private void Update()
    {
        // Nothing happens in frames where there is no current EventSystem.
        if (!EventSystem.current)
            return;
        if (EventSystem.current.currentSelectedGameObject)
        {
            _lastSelectedGameObject = EventSystem.current.currentSelectedGameObject;
        }
        else if (_lastSelectedGameObject)
        {
            // Restores focus after, for example, a click on empty space deselects everything, so a
            // controller still has a selected element to navigate from.
            EventSystem.current.SetSelectedGameObject(_lastSelectedGameObject);
        }
    }
}
