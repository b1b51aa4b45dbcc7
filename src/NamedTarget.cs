/*
 * While enabled, the target is entered in a static map under its name so others can look it up. A
 * later target with the same name replaces the earlier entry.
 */
using System.Collections.Generic;
using UnityEngine;

// Something others can follow by name (see StayOnTarget)
public class NamedTarget : MonoBehaviour
{
    public static Dictionary<string, NamedTarget> namedTargets = new Dictionary<string, NamedTarget>();

    public string targetName;
    public bool isInWorldSpace;

    private void OnEnable()
    {
        namedTargets[targetName] = this;
    }

    private void OnDisable()
    {
        // The entry is removed only if it still points to this object, so disabling a replaced
        // target keeps the newer one.
        if (namedTargets.TryGetValue(targetName, out var target) && target == this)
        {
            namedTargets.Remove(targetName);
        }
    }
}
