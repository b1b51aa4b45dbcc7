/*
 * A selectable that, when UI navigation selects it, broadcasts its direction through the static
 * OnSelected. SwipeMenus listens and steps one page that way.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SelectableSwiper : Selectable
{
    public static Action<int> OnSelected;

    public int direction = 1;
    
    public override void OnSelect(BaseEventData eventData)
    {
        OnSelected?.Invoke(direction);
    }
}
