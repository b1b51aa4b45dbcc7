using System.Collections;
using UnityEngine;

// The robot arm's target, which folds out to pick Ymer up from the comic
public class ArmTarget : MonoBehaviour
{
    public float foldOutTime = 0.5f;
    [Header("References")]
    public Transform foldOutTarget;

    public Coroutine FoldOut()
    {
        return StartCoroutine(FoldOutCr());
    }

    private IEnumerator FoldOutCr()
    {
        Audio.Event("ui_arm_fold_out");
        var from = transform.position;
        for (float t = 0f; t < foldOutTime; t += Time.unscaledDeltaTime)
        {
            transform.position = Vector3.Lerp(from, foldOutTarget.position, t / foldOutTime);
            yield return null;
        }
        transform.position = foldOutTarget.position;
    }
}
