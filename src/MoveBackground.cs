/*
 * Each frame copies the target's anchored x onto this rect and keeps this rect's own y, so it
 * follows horizontal movement only.
 */
using UnityEngine;

public class MoveBackground : MonoBehaviour
{
    public RectTransform myRectTransform;
    public RectTransform targetRectTransform;

    private void Update()
    {
        myRectTransform.anchoredPosition = new Vector2(targetRectTransform.anchoredPosition.x, 
            myRectTransform.anchoredPosition.y);
    }
}
