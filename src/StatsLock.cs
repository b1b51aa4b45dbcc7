/*
 * Wobbles the lock image 30 degrees around z and plays the locked sound when clicked.
 */
using DG.Tweening;
using UnityEngine;

public class StatsLock : MonoBehaviour
{
    public Transform lockImageTransform;

    public void Click()
    {
        lockImageTransform.DOPunchRotation(30 * Vector3.forward, 0.50f);
        Audio.Event("ui_lock_locked");
    }
}
