/*
 * Runs the end-credits sequence as a coroutine. It scrolls the credits up until they have fully
 * left the viewport, then waits. Next it swaps the thank-you image to the ghost sprite with a
 * shake, a punch and a sound, under a damped audio state. After a second wait it lifts the damping
 * and reports the end to inSceneEnd.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class EndCreditsScroller : MonoBehaviour
{
	public float scrollSpeed;
	public float fastScrollSpeed;
	public float waitBeforeGhost;
	public float waitAfterGhost;

	public Sprite thanksSpriteGhost;

	public RectTransform endCreditsTransform;
	public RectTransform viewportTransform;

	public InSceneEnd inSceneEnd;

	public Image thanksForPlayingImage;

	// Use this for initialization
	IEnumerator Start()
	{
		// Start waits for Scrolling to finish before running any of the ghost steps.
		yield return Scrolling();

		yield return new WaitForSeconds(waitBeforeGhost);

		// Damping stays on from the ghost reveal until the final wait ends, and is switched off
		// just before HitBottom.
		Audio.State("state_damp", "true");
		thanksForPlayingImage.sprite = thanksSpriteGhost;

		thanksForPlayingImage.transform.DOShakePosition(0.4f, 10, 20);
		thanksForPlayingImage.transform.DOPunchScale(0.1f * Vector3.one, 0.2f);
		Audio.Event("ui_challenge");

		yield return new WaitForSeconds(waitAfterGhost);

		Audio.State("state_damp", "false");
		inSceneEnd.HitBottom();
	}

	IEnumerator Scrolling()
	{
		// Scrolling stops once the credits' y exceeds viewport height plus credits height. For
		// example, with a viewport 1920 high and credits 5000 high it ends past y = 6920, by which
		// point the credits' far edge has moved past the viewport.
		while (endCreditsTransform.anchoredPosition.y < viewportTransform.rect.height + endCreditsTransform.rect.height)
		{
			// Holding the mouse, touching the screen or holding any key uses fastScrollSpeed.
			// Otherwise scrollSpeed is used. Both are in units per second, scaled by deltaTime.
			var isTouchingScreen = Input.GetMouseButton(0) || Input.touchCount > 0 || Input.anyKey;

			endCreditsTransform.anchoredPosition +=
				Vector2.up * (isTouchingScreen ? fastScrollSpeed : scrollSpeed) * Time.deltaTime;
			yield return null;
		}
	}
}
