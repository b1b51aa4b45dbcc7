/*
 * Drives the stick thumb each frame from ShotManager state and blinks it on each wrong tap. While
 * shooting, it follows currentDirection scaled by followAmount and grows toward touchScale.
 * Otherwise it pulses gently and either hides or eases back to its local origin. The event
 * subscription is paired across OnEnable and OnDisable.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Thumb : MonoBehaviour
{
    public float followAmount = 1f;
    public float blinkTime;
    public bool hideWhenNotShooting;
    public float touchScale;
    
    private Image _image;

    void Awake ()
    {
        _image = GetComponent<Image>();
    }

    void OnEnable()
    {
        ShotManager.OnWrongTap += Animate;
    }

    void OnDisable()
    {
        ShotManager.OnWrongTap -= Animate;
    }

    void Update ()
    {
        if (ShotManager.instance.isShooting)
        {
            // Position is negated when invert is 1; scale moves 10% closer to touchScale each
            // frame.
            transform.localPosition = ShotManager.instance.currentDirection * followAmount * (ShotManager.instance.invert == 1 ? -1 : 1);
            transform.localScale = Vector3.Lerp(transform.localScale, Vector3.one * touchScale, 0.1f);
        }
        else
        {
            // The target scale swings between 0.95 and 1.05, with a period of π, about 3.14
            // seconds.
            Vector3 desiredScale = Vector3.one * (1.0f + Mathf.Sin(Time.time * 2.0f) * 0.05f);
            transform.localScale = Vector3.Lerp(transform.localScale, desiredScale, 0.1f);
            
            if (hideWhenNotShooting)
            {
                transform.localPosition = Vector2.one * -9999;
            }
            else
            {
                transform.localPosition = Vector2.Lerp(transform.localPosition, Vector2.zero, 0.2f);
            }
        }
    }
    
    void Animate()
    {
        StartCoroutine(AnimateCr());
    }
    
    /// <summary>
    /// Turns the image off and on three times, blinkTime seconds per phase, and ends visible; a
    /// blinkTime of 0.1 takes 0.6 seconds. Each wrong tap starts its own coroutine.
    /// </summary>
    IEnumerator AnimateCr ()
    {
        _image.enabled = false;
        yield return new WaitForSeconds(blinkTime);
        _image.enabled = true;
        yield return new WaitForSeconds(blinkTime);
        _image.enabled = false;
        yield return new WaitForSeconds(blinkTime);
        _image.enabled = true;
        yield return new WaitForSeconds(blinkTime);
        _image.enabled = false;
        yield return new WaitForSeconds(blinkTime);
        _image.enabled = true;
        yield return new WaitForSeconds(blinkTime);
    }
}
