/*
 * Builds the menu's scroll-wheel tiles from menuItemSOs once the wide-screen toggle reports it is
 * initialised. It then relays the swipe position from SwipeMenus to every tile each frame. It also
 * lets callers jump to a tile by index, or ask which tile is current.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ScrollWheelTilePlacer : MonoBehaviour
{
    [Header("Properties")]
    public float angleBetween;
    
    public float wrapAngle;
    
    [Header("References")]
    public Transform echelonParent;
    
    public RectTransform rootCanvasRectTransform;
    
    public WideScreenToggle wideScreenToggle;

    [Header("Assets")]
    public GameObject tilePrefab;

    public MenuItemSO[] menuItemSOs;
    
    /// <summary>
    /// Starting placement for the tile at the same index: item 0 gets 0, item 1 gets -1, and so on.
    /// </summary>
    private int[] _positions = { 0, -1, -2, -3, -4 };

    private List<ScrollWheelTile> _scrollWheelTiles = new List<ScrollWheelTile>();

    private void Awake()
    {
        // Spawning waits for the toggle's init so each tile receives the settled toggle width.
        wideScreenToggle.OnInit += HandleWideScreenToggleInit;
    }

    private void HandleWideScreenToggleInit()
    {
        for(var i=0; i<menuItemSOs.Length; i++)
        {
            var position = _positions[i];
            var scrollWheelTile = SimplePool
                        .Spawn(tilePrefab, transform.position, Quaternion.identity)
                        .GetComponent<ScrollWheelTile>();
            // Passing false keeps the tile's local position, rotation and scale rather than its
            // world ones when it is re-parented.
            scrollWheelTile.transform.SetParent(transform, false);
            // Each tile gets its item data, the echelon parent, a link back to this placer, its
            // starting placement and the toggle rect's width.
            scrollWheelTile.Init(menuItemSOs[i], echelonParent, this, position, wideScreenToggle.GetComponent<RectTransform>().rect.width);
            _scrollWheelTiles.Add(scrollWheelTile);
        }
    }

    public void SetTransition(float transitionPosition)
    {
        foreach(var scrollWheelTile in _scrollWheelTiles)
        {
            scrollWheelTile.SetTransition(transitionPosition);
        }
    }

    public void ScrollToTile(int i)
    {
        // An index past the last tile is ignored.
        if(_scrollWheelTiles.Count > i)
            _scrollWheelTiles[i].ScrollToThis();
    }

    public int GetCurrentTile()
    {
        // Returns -1 when no tile is current. IndexOf also gives -1 if the current tile is not one
        // of this placer's tiles.
        if (ScrollWheelTile.current == null)
            return -1;
        return _scrollWheelTiles.IndexOf(ScrollWheelTile.current);
    }
}
