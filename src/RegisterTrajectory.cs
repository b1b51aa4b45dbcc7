/*
 * Register saves the sprite's colour and tints it; Deregister restores the saved colour. Calls
 * must alternate, or a second Register saves the highlight colour as the original.
 */
using UnityEngine;

// Something the predicted path highlights while it touches it
public class RegisterTrajectory : MonoBehaviour
{
    public bool isRejumpable;
    public Color highlightColor = Color.white;
    [Header("References")]
    public SpriteRenderer spriteRenderer;

    private Color _originalColor;

    public void Register()
    {
        _originalColor = spriteRenderer.color;
        spriteRenderer.color = highlightColor;
    }

    public void Deregister()
    {
        spriteRenderer.color = _originalColor;
    }
}
