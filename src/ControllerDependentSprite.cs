/*
 * Swaps a UI Image's sprite to match the last active Rewired controller: mouseSprite for a mouse
 * and controllerSprite for a joystick. Keyboard and custom controllers leave the current sprite as
 * it is. The image is made transparent whenever it ends up with no sprite.
 */
using System;
using Rewired;
using UnityEngine;
using UnityEngine.UI;

public class ControllerDependentSprite : MonoBehaviour
{
    public Sprite mouseSprite;
    public Sprite controllerSprite;

    private Image _image;

    private void Awake()
    {
        _image = GetComponent<Image>();
    }

    private void OnEnable()
    {
        ReInput.controllers.AddLastActiveControllerChangedDelegate(HandleControllerTypeChange);
        // The handler runs once right away, so the image matches the current controller as soon as
        // the component is enabled, not only after the next change.
        HandleControllerTypeChange(ReInput.controllers.GetLastActiveController());
    }

    private void OnDisable()
    {
        // The delegate is removed only while ReInput reports ready.
        if (ReInput.isReady)
        {
            ReInput.controllers.RemoveLastActiveControllerChangedDelegate(HandleControllerTypeChange);
        }
    }

    private void HandleControllerTypeChange(Controller controller)
    {
        switch (controller.type)
        {
            case ControllerType.Keyboard:
                break;

            case ControllerType.Mouse:
                _image.sprite = mouseSprite;
                break;

            case ControllerType.Joystick:
                _image.sprite = controllerSprite;
                break;

            case ControllerType.Custom:
                break;

            default:
                // Any controller type not listed above throws.
                throw new ArgumentOutOfRangeException();
        }

        // A null sprite is made fully transparent, so Unity's plain white box is not drawn. For
        // example, joystick use with no controllerSprite assigned shows nothing.
        if (_image.sprite == null)
        {
            _image.color = Color.clear;
        }
        else
        {
            _image.color = Color.white;
        }
    }
}
