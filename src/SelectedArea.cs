/*
 * Lets a selectable point the selection visuals at another rect.
 */
using UnityEngine;

public class SelectedArea : MonoBehaviour
{
    public RectTransform area;
}
