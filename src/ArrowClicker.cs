/*
 * Forwards a UI click to the assigned SwipeWorlds, passing this arrow's configured direction to
 * ChangeScreen.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArrowClicker : MonoBehaviour {

    public int direction;
    
    public SwipeWorlds swipeWorlds;
    
    public void Click()
    {
        swipeWorlds.ChangeScreen(direction);
    }
}
