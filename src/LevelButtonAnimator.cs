/*
 * Animates a level tile. MarkRedraw pops it from zero to full scale after a delay that grows with
 * the level index. Once that tween completes, the normal state makes Update squash and stretch the
 * tile in proportion to its horizontal speed.
 */
using UnityEngine;
using DG.Tweening;

public class LevelButtonAnimator : MonoBehaviour 
{
	private enum State
	{
		drawing,
		normal,
		closing
	} 
	
	private State _state = State.normal;

	private LevelInfo _levelInfo;

	public float scaleFactor = 0.001f;
	
	public void Init(LevelInfo levelInfo)
	{
		_levelInfo = levelInfo;
	}

	public void MarkRedraw()
	{
		_state = State.drawing;
		
		transform.localScale = Vector3.zero;
		// The delay is 0.04 seconds per level index plus 0.2 seconds plus up to 0.02 seconds of
		// jitter; level 5 starts after about 0.4 seconds.
		transform.DOScale(Vector3.one, 0.3f).SetDelay(_levelInfo.levelNum * 0.04f + 0.2f + Random.value * 0.02f).SetEase(Ease.OutBack).OnComplete(() =>
		{
			SetState(State.normal);
		});
	}

	Vector3 lastPosition;
	Vector3 velocity;
	void Update ()
	{
		switch (_state)
		{
			case State.drawing:
				break;
			case State.normal:
				// Speed is in world units per second from last frame's position; at scaleFactor
				// 0.001, a speed of 200 gives a scale of 1.2 by 0.8.
				velocity = (transform.position - lastPosition) / Time.deltaTime;
				var sc = scaleFactor * Mathf.Abs(velocity.x);
				transform.localScale = new Vector3(1 + sc, 1 - sc, 1);
				break;
			case State.closing:
				break;
			default:
				throw new System.ArgumentOutOfRangeException();
		}
		
		// Recorded in every state so the first normal frame after drawing measures only one frame
		// of movement.
		lastPosition = transform.position;
	}

	void SetState(State newState)
	{
		_state = newState;
	}
}
