/*
 * Loops this UI element forever: it slides 10 units opposite its own right direction over 0.3
 * seconds, then returns to the anchored position captured in Start over 0.2 seconds.
 */
using UnityEngine;
using DG.Tweening;

public class ArrowBouncer : MonoBehaviour
{
    private Sequence _sequence;
    private RectTransform _rectTransform;
    
    void Awake()
    {
        _rectTransform = GetComponent<RectTransform>();
    }
    
    void Start ()
    {	
        _sequence = DOTween.Sequence();
        _sequence.Append( _rectTransform.DOAnchorPos( (_rectTransform.anchoredPosition  - (Vector2) _rectTransform.right * 10), 0.3f));
        _sequence.Append( _rectTransform.DOAnchorPos(_rectTransform.anchoredPosition, 0.2f));
        _sequence.SetLoops(-1);
        _sequence.Play();
    }

    void OnDestroy()
    {
        // Stops the endless loop so it does not keep tweening after the object is gone.
        _sequence?.Kill();
    }
}
