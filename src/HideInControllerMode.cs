/*
 * Enables the canvas when the mouse becomes the last active controller and disables it for a
 * joystick. Keyboard and custom controllers leave it unchanged. The handler runs only on change
 * events, so the canvas keeps its authored state until the first switch.
 */
using UnityEngine;
using Rewired;
using System;

public class HideInControllerMode : MonoBehaviour {

	public Canvas canvas;

	
	void OnEnable () {
		// The delegate is registered only while this component is enabled.
		ReInput.controllers.AddLastActiveControllerChangedDelegate(HandleControllerChange);
	}

	void OnDisable () {
		ReInput.controllers.RemoveLastActiveControllerChangedDelegate(HandleControllerChange);
	}

	void HandleControllerChange(Controller controller) {
		switch(controller.type) {
			case ControllerType.Keyboard:
				break;
				
			case ControllerType.Mouse:
				canvas.enabled = true;
				break;

			case ControllerType.Joystick:
				canvas.enabled = false;
				break;

			case ControllerType.Custom:
				break;

			default:
				// Any controller type not listed above throws.
				throw new ArgumentOutOfRangeException();
		}
	}
}
