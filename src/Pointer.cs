/*
 * Draws a custom pointer image that either follows the mouse or glides to the corner of the
 * selected UI element, depending on which controller was used last. Rewired's
 * last-active-controller callback switches the state: joysticks pick controller mode and mice pick
 * mouse mode, while keyboard and custom controllers leave it unchanged. Showing the pointer also
 * hides the system cursor and confines it. Awake, Start and resuming the app each force the
 * pointer visible again.
 */
using System;
using System.Collections;
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Pointer : MonoBehaviour
{
    public static Pointer instance;
    public Image pointerImage;
    public RectTransform pointerRectTransform;
    public Sprite pointerNeutral;
    public Sprite pointerPress;

    private bool _isVisible;
    private State _state;
    private GameObject _currentSelectedObject;
    public float lerpSpeed = 0.1f;
    
    private Vector3[] corners = new Vector3[4];

    enum State
    {
        mouse,
        controller
    }

    private void Awake() {
        // The last Pointer to wake becomes the static instance.
        instance = this;
        Init();
        ReInput.controllers.AddLastActiveControllerChangedDelegate(OnLastControllerChanged);
    }

    private void OnDestroy() {
        ReInput.controllers.RemoveLastActiveControllerChangedDelegate(OnLastControllerChanged);
    }

    /// <summary>
    /// Visibility is set again one frame after start and one frame after the app resumes, which
    /// re-applies the cursor settings.
    /// </summary>
    private IEnumerator Start() {
        yield return null;
        Init();
    }

    private void OnApplicationPause(bool doPause) {
        if (!doPause) {
            StartCoroutine(UnpauseCr());
        }
    }

    private IEnumerator UnpauseCr() {
        yield return null;
        Init();
    }

    private void Init() {
        SetVisible(true);
    }

    private void Update() {
        switch (_state)
        {
            case State.mouse:
                pointerImage.transform.position = Input.mousePosition;
                pointerImage.sprite = Input.GetMouseButton(0) ? pointerPress : pointerNeutral;

                // The rect pivot is the sprite's pivot in pixels divided by its size, so the
                // sprite's tip sits on the target position. For example, a pivot of (8, 56) on a
                // 64 by 64 sprite gives (0.125, 0.875).
                var pivot = pointerImage.sprite.pivot;
                var relative = new Vector2(pivot.x / pointerImage.sprite.rect.width, pivot.y / pointerImage.sprite.rect.height);
                pointerRectTransform.pivot = relative;
                
                break;
            case State.controller:
                // Without an event system, the rest of the frame is skipped.
                if (!EventSystem.current) return;
                var selectedObject = EventSystem.current.currentSelectedGameObject;
                
                // A sound plays each time the selection changes, including to or from nothing.
                if (_currentSelectedObject != selectedObject) {
                    Audio.Event("ui_back");
                }

                _currentSelectedObject = selectedObject;
                
                if (!selectedObject) {
                    // With nothing selected, the pointer is moved far off screen rather than
                    // hidden.
                    pointerRectTransform.position = new Vector2(0f, 100000f);
                    return;
                }
                
                // A SelectedArea on the selected object redirects the target to its own rect.
                var selectedArea = selectedObject.GetComponent<SelectedArea>();
                RectTransform area;
                if (!selectedArea) {
                    area = selectedObject.GetComponent<RectTransform>();
                } else {
                    area = selectedArea.area;
                }
                // World corners come bottom-left, top-left, top-right, bottom-right, so index 3 is
                // the bottom-right corner. Each frame the pointer closes lerpSpeed of the
                // remaining gap, 10% at the default.
                area.GetWorldCorners(corners);
                
                // This pointer's position
                pointerImage.transform.position = Vector3.Lerp(pointerImage.transform.position, corners[3], lerpSpeed);
                
                // In controller mode, the press sprite follows the first player's A button.
                pointerImage.sprite = ReInput.players.GetPlayer(0).GetButton("A") ? pointerPress : pointerNeutral;

                pivot = pointerImage.sprite.pivot;
                relative = new Vector2(pivot.x / pointerImage.sprite.rect.width, pivot.y / pointerImage.sprite.rect.height);
                pointerRectTransform.pivot = relative;
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }
    
    public void ToggleVisible() {
        SetVisible(!_isVisible);
    }

    private void SetVisible(bool setVisible) {
        _isVisible = setVisible;
        // Hiding deactivates this whole object, which also stops Update. A visible pointer means a
        // hidden, confined system cursor.
        gameObject.SetActive(_isVisible);
        Cursor.visible = !_isVisible;
        Cursor.lockState = _isVisible ? CursorLockMode.Confined : CursorLockMode.None;
    }

    private void OnLastControllerChanged(Controller controller) {
        switch (controller.type)
        {
            case ControllerType.Joystick:
                SetState(State.controller);
                break;
            case ControllerType.Keyboard:
                break;
            case ControllerType.Mouse:
                SetState(State.mouse);
                break;
            case ControllerType.Custom:
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    private void SetState(State newState) {
        _state = newState;
    }
}
