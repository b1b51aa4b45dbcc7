/*
 * Plays an endless squash-and-stretch bounce on this object.
 */
using System.Collections; using System.Collections.Generic; using UnityEngine;
using DG.Tweening;

public class BunnyBouncer : MonoBehaviour
{
    private Sequence _sequence;

    void Start()
    {
        _sequence = DOTween.Sequence();
        // The object squashes to 0.9 x 1.1 over 0.4 s and springs back to 1 x 1 over 0.2 s.
        // SetLoops(-1) repeats the sequence forever.
        _sequence.Append(transform.DOScale(new Vector3(0.9f, 1.1f, 1), 0.4f));
        _sequence.Append(transform.DOScale(new Vector3(1, 1, 1), 0.2f));
        _sequence.SetLoops(-1);
        _sequence.Play();
    }
}
