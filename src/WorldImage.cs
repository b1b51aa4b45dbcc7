/*
 * Each time the object is enabled, it pops in from zero scale with an overshoot.
 */
using DG.Tweening;
using UnityEngine;

public class WorldImage : MonoBehaviour
{
    private void OnEnable()
    {
        transform.localScale = Vector3.zero;
        transform.DOScale(Vector3.one, 0.3f).SetDelay(0.2f).SetEase(Ease.OutBack);
    }
}
