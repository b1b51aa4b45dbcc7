/*
 * Developer mode is on exactly in debug builds. HideUI only broadcasts the flag to whoever
 * listens.
 */
using System;
using UnityEngine;

public static class DeveloperMode
{
    public static event Action<bool> OnHideUI;

    public static bool isDevMode
    {
        get { return Debug.isDebugBuild; }
    }

    public static void HideUI(bool doHide)
    {
        if (OnHideUI != null) OnHideUI(doHide);
    }
}
