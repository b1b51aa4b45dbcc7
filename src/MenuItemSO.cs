using UnityEngine;

// One main-menu entry: what its tile shows and the page it opens
public class MenuItemSO : ScriptableObject
{
    public string title;
    public Sprite icon;
    public GameObject echelonPrefab;
}
