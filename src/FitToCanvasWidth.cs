/*
 * Stretches this RectTransform to the width of a reference rect while keeping its own height. The
 * reference is the WideScreenToggle if one is assigned or found among the parents, otherwise the
 * nearest Canvas above the parent. The width is applied in Start and again when the toggle raises
 * OnInit.
 */
using UnityEngine;

public class FitToCanvasWidth : MonoBehaviour
{
	public WideScreenToggle waitForWideScreenToggle;
	public bool autoFindWideScreenToggle;
	
	private RectTransform _rectTransform;
	private RectTransform _referenceRectTransform;
	
	void Awake ()
	{
		_rectTransform = GetComponent<RectTransform>();
		if (autoFindWideScreenToggle)
		{
			waitForWideScreenToggle = GetComponentInParent<WideScreenToggle>();
		}
		if (waitForWideScreenToggle)
		{
			waitForWideScreenToggle.OnInit += HandleWideScreenToggleInit;
		}
	}

	void Start ()
	{
		UpdateSize();
	}

	void HandleWideScreenToggleInit()
	{
		UpdateSize();
	}

	void UpdateSize()
	{
		Transform parent = waitForWideScreenToggle ? waitForWideScreenToggle.transform : transform.parent.GetComponentInParent<Canvas>().transform;
		_referenceRectTransform = parent.GetComponent<RectTransform>();
		_rectTransform.sizeDelta = new Vector2(_referenceRectTransform.rect.width, _rectTransform.sizeDelta.y);
	}
}
