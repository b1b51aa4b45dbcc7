using UnityEngine;

// A page of the main menu, active while its tile is in the centre of the wheel
public class Echelon : MonoBehaviour
{
    public bool isActive { get; private set; }

    // How far the page is from the centre, in pages
    public virtual void SetTransition(float newTransition)
    {
    }

    public virtual void Activate(bool setActive)
    {
        isActive = setActive;
    }
}
