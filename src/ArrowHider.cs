/*
 * Shows a left or right navigation arrow by tinting its Image white, or hides it by tinting it
 * clear. Any non-relaxed SwipeWorlds state hides it. Returning to relaxed, a world redraw or a
 * finished swipe re-runs the edge check against the current position, so the arrow appears only
 * when there is somewhere to move in its direction.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArrowHider : MonoBehaviour
{
    public bool isRightArrow;
    public Image image;

    public SwipeWorlds swipeWorlds;
    private void OnEnable()
    {
        SwipeWorlds.OnChangeState += HandleDragStateChange;
        WorldButtonSpawner.OnDidRedraw += CheckLeftRightArrow;
        SwipeWorlds.OnSwipeTo += CheckLeftRightArrow;
    }
    private void OnDisable()
    {
        SwipeWorlds.OnChangeState -= HandleDragStateChange;
        WorldButtonSpawner.OnDidRedraw -= CheckLeftRightArrow;
        SwipeWorlds.OnSwipeTo -= CheckLeftRightArrow;
    }

    private void HandleDragStateChange(SwipeWorlds.State newState)
    {
        switch (newState)
        {
            case SwipeWorlds.State.relaxed:
                CheckLeftRightArrow();
                break;
            default:
                image.color = Color.clear;
                break;
        }
    }

    void CheckLeftRightArrow()
    {
        image.color = Color.clear;
        if (!isRightArrow)
        {
            if(swipeWorlds.positionIndex != 0)
                image.color = Color.white;
        }
        else
        {
            // The right arrow hides on the last position or when there is only one; with
            // positionCount 3, index 2 gives 2 - 3 = -1, so it stays clear.
            if (swipeWorlds.positionIndex - swipeWorlds.positionCount != -1 && swipeWorlds.positionCount != 1)
                image.color = Color.white;
        } 
    }
}
