/*
 * Stats screen echelon. It grows the individual stats area open by animating its bottom anchor
 * when the screen is activated, and collapses it when deactivated.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class StatsEchelon : Echelon
{
	public RectTransform individualArea;

	private void Awake()
	{
		// Starting anchorMin at y = 1 collapses the area to its top edge until the first
		// activation.
		individualArea.anchorMin = new Vector2(0, 1);
	}

	public override void Activate(bool setActive)
	{
		base.Activate(setActive);

		// Over 0.15 s anchorMin.y moves to 0 to fill the parent, or to 1 to collapse.
		individualArea.DOAnchorMin(new Vector2(0, setActive ? 0 : 1), 0.15f);
		if (setActive)
		{
			AnalyticsManager.instance.ScreenEvent("stats");
			Audio.Event("ui_select_progress");
			transform.DOPunchScale(new Vector3(-0.03f, 0.03f), 0.2f);
		}
	}
}
