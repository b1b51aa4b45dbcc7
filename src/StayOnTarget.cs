/*
 * Each LateUpdate it copies the position and rotation of the NamedTarget registered under
 * targetName. It runs after targets have moved that frame. If no target has that name, the object
 * stays where it is.
 */
using UnityEngine;
using Rewired;

public class StayOnTarget : MonoBehaviour
{
	public string targetName;

	void LateUpdate()
	{
		if (!NamedTarget.namedTargets.ContainsKey(targetName))
			return;

		var target = NamedTarget.namedTargets[targetName];

		var targetRectTransform = target.transform;

		if (target.isInWorldSpace)
		{
			// A world-space target is projected through the main camera to a screen point.
			// Otherwise the target's position is copied as it is.
			transform.position = Camera.main.WorldToScreenPoint(targetRectTransform.position);
		}
		else
		{
			transform.position = targetRectTransform.position;
		}
		transform.rotation = targetRectTransform.rotation;
	}
}
