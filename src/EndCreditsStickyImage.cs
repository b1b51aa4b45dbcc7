using UnityEngine;
using UnityEngine.UI;

public class EndCreditsStickyImage : MonoBehaviour
{
	private CanvasScaler _rootScaler;
	private float _rootHalfHeight;

	// Use this for initialization
	void Start()
	{
		_rootScaler = GetComponentInParent<CanvasScaler>();
		// Half the reference height in world units, e.g. 1920 reference at scale 0.5 gives 480.
		_rootHalfHeight = _rootScaler.referenceResolution.y / 2 * _rootScaler.transform.localScale.y;
	}

	// Update is called once per frame
	void Update()
	{
		// Clamps upward movement only; the image can still move freely below that line.
		if (transform.position.y > _rootHalfHeight)
		{
			transform.position = new Vector2(transform.position.x, _rootHalfHeight);
		}
	}
}
