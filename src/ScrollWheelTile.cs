/*
 * Init fills the tile from a menu item and spawns its page, laid out in a row by placement.
 * SetTransition takes the wheel's scroll position, turns the tile by its distance from the centre
 * and passes that distance to the page. When the tile crosses half a slot from the centre, its
 * page is activated or deactivated, and a newly centred tile becomes current. A click only raises
 * OnPress with the tile's placement, for whatever scrolls the wheel.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

// A tile on the main menu's wheel; the page of the tile in the centre is active
public class ScrollWheelTile : MonoBehaviour
{
    public static ScrollWheelTile current;
    public static event Action<int> OnPress;

    [Header("References")]
    public Text titleText;
    public Image iconImage;

    private Echelon _echelon;
    private ScrollWheelTilePlacer _placer;
    private int _placement;

    public void Init(MenuItemSO menuItemSO, Transform echelonParent, ScrollWheelTilePlacer placer, int placement, float width)
    {
        _placer = placer;
        _placement = placement;
        titleText.text = menuItemSO.title;
        iconImage.sprite = menuItemSO.icon;

        _echelon = Instantiate(menuItemSO.echelonPrefab, echelonParent).GetComponent<Echelon>();
        var echelonTransform = _echelon.GetComponent<RectTransform>();
        echelonTransform.sizeDelta = new Vector2(width, echelonTransform.sizeDelta.y);
        // Pages sit side by side at minus placement times width: placement 2 with width 400 gives
        // x = -800.
        echelonTransform.anchoredPosition = new Vector2(-placement * width, echelonTransform.anchoredPosition.y);
    }

    public void SetTransition(float transitionPosition)
    {
        // A wheel at 2.3 and placement 2 give 0.3.
        var transition = transitionPosition - _placement;
        // The angle is clamped to plus or minus wrapAngle, so tiles far from the centre stop
        // turning.
        var angle = Mathf.Clamp(transition * _placer.angleBetween, -_placer.wrapAngle, _placer.wrapAngle);
        transform.localRotation = Quaternion.Euler(0, 0, angle);
        _echelon.SetTransition(transition);

        // 0.3 counts as centred and 0.6 does not.
        var isCentred = Mathf.Abs(transition) < 0.5f;
        // Activate runs only on a change, not every frame. current is set on activation and is not
        // cleared on deactivation.
        if (isCentred != _echelon.isActive)
        {
            _echelon.Activate(isCentred);
            if (isCentred)
            {
                current = this;
            }
        }
    }

    public void Click()
    {
        ScrollToThis();
    }

    public void ScrollToThis()
    {
        if (OnPress != null) OnPress(_placement);
    }
}
