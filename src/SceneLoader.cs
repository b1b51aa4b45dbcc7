/*
 * Keeps a stack of additively loaded scenes: LoadScene pushes one, Back pops down to the one below
 * the top, and ReplaceScene swaps the top for another. Each request becomes a switch coroutine
 * that waits for the lock, so only one switch runs at a time. A counter of requests not yet done
 * drives isWorking and keeps the transition cover up between back-to-back switches. Scenes are
 * found by build name in SceneBehaviour's static map, which Awake seeds. Visibility goes through
 * each scene's InScene, and load or unload events fire only after the scene that remains has been
 * shown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

// Opens scenes on top of each other and closes them again, one switch at a time
public class SceneLoader : MonoBehaviour
{
    public static SceneLoader instance;

    public SceneSO startScene;
    public SceneSO[] scenes;

    /// <summary>
    /// Open scenes from bottom to top; the last entry is the one on show.
    /// </summary>
    private readonly List<SceneBehaviour> _stack = new List<SceneBehaviour>();
    /// <summary>
    /// Counts switches that have been asked for and not yet finished, the running one included.
    /// </summary>
    private int _pendingSwitches;
    /// <summary>
    /// True while a switch holds the lock.
    /// </summary>
    private bool _isSwitching;

    public bool isWorking
    {
        get { return _pendingSwitches > 0; }
    }

    private void Awake()
    {
        instance = this;
        // Every scene has its entry before it is first opened
        foreach (var sceneSO in scenes)
        {
            // AddComponent runs the placeholder's Awake at once, while mySceneSO is still unset,
            // so the map entry is written here instead.
            var placeholder = gameObject.AddComponent<SceneBehaviour>();
            placeholder.mySceneSO = sceneSO;
            SceneBehaviour.sceneBehaviours[sceneSO.buildName] = placeholder;
        }
    }

    private void Start()
    {
        // The first scene opens without the cover.
        LoadScene(startScene, false);
    }

    public void LoadScene(SceneSO sceneSO, bool doTransition = true)
    {
        Switch(OpenCr(sceneSO), doTransition);
    }

    // A Back that arrives while a switch runs or waits closes nothing more, and the last scene stays
    public void Back(bool doTransition = true)
    {
        if (!isWorking && _stack.Count > 1)
        {
            // The target is the scene second from the top: with a menu, a level and a pause open,
            // Back closes the pause and shows the level.
            Switch(CloseCr(_stack[_stack.Count - 2]), doTransition);
        }
    }

    public void ReplaceScene(SceneSO sceneSO)
    {
        Switch(ReplaceCr(sceneSO), true);
    }

    private void Switch(IEnumerator switchCr, bool doTransition)
    {
        // The counter rises before the coroutine starts, so isWorking is true straight away.
        _pendingSwitches++;
        StartCoroutine(SwitchCr(switchCr, doTransition));
    }

    private IEnumerator SwitchCr(IEnumerator switchCr, bool doTransition)
    {
        while (_isSwitching)
        {
            yield return null;
        }
        _isSwitching = true;
        if (doTransition)
        {
            // The cover fades in fully before the switch starts.
            yield return TransitionCanvas.instance.ActivateTransition(true);
        }
        yield return StartCoroutine(switchCr);
        // A switch asked for meanwhile goes on under the same cover
        if (_pendingSwitches == 1)
        {
            // Only the last pending switch fades the cover out. A following switch's
            // ActivateTransition(true) does nothing, because the cover is already the target.
            yield return TransitionCanvas.instance.ActivateTransition(false);
        }
        // The lock is released before the count drops, so a waiting switch can start on the next
        // frame.
        _isSwitching = false;
        _pendingSwitches--;
    }

    private IEnumerator OpenCr(SceneSO sceneSO)
    {
        // A scene that is already open is returned to
        var open = _stack.Find(s => s.mySceneSO == sceneSO);
        // Returning closes everything above the scene. If it is already on top, nothing closes and
        // no event fires.
        if (open)
        {
            yield return CloseCr(open);
            yield break;
        }
        var previous = SceneBehaviour.current;
        // Additive loading keeps the scenes below in memory.
        yield return SceneManager.LoadSceneAsync(sceneSO.buildName, LoadSceneMode.Additive);
        // Loading runs the scene's own SceneBehaviour Awake, which replaces the placeholder entry
        // with the object that carries the scene's InScene.
        var sceneBehaviour = SceneBehaviour.sceneBehaviours[sceneSO.buildName];
        _stack.Add(sceneBehaviour);
        // current is set before the visibility calls and the load event, so listeners see the new
        // scene as current.
        SceneBehaviour.current = sceneBehaviour;
        sceneBehaviour.isLoaded = true;
        if (previous)
        {
            // The scene below is hidden first, then the new one is shown.
            yield return previous.inScene.SetVisibility(false);
        }
        yield return sceneBehaviour.inScene.SetVisibility(true);
        if (SceneBehaviour.OnLoadComplete != null)
            SceneBehaviour.OnLoadComplete(sceneSO);
    }

    // Closes the scenes above the given one, then shows it again
    private IEnumerator CloseCr(SceneBehaviour target)
    {
        var closed = new List<SceneSO>();
        // current points to the target even while the scenes above it are still unloading.
        SceneBehaviour.current = target;
        while (_stack[_stack.Count - 1] != target)
        {
            var closing = _stack[_stack.Count - 1];
            _stack.RemoveAt(_stack.Count - 1);
            // Only the top scene needs hiding; the scenes under it were hidden when a scene opened
            // over them.
            if (closed.Count == 0)
                yield return closing.inScene.SetVisibility(false);
            closing.isLoaded = false;
            yield return SceneManager.UnloadSceneAsync(closing.mySceneSO.buildName);
            closed.Add(closing.mySceneSO);
        }
        // The target was already on top: nothing is shown and no event fires.
        if (closed.Count == 0) yield break;
        yield return target.inScene.SetVisibility(true);
        // Unload events come after the target is shown, from the top down: closing a pause and a
        // level above a menu fires the pause first, then the level.
        foreach (var sceneSO in closed)
            if (SceneBehaviour.OnUnloadComplete != null)
                SceneBehaviour.OnUnloadComplete(sceneSO);
    }

    private IEnumerator ReplaceCr(SceneSO sceneSO)
    {
        var closing = _stack[_stack.Count - 1];
        _stack.RemoveAt(_stack.Count - 1);
        // With current null, OpenCr finds no previous scene, so it hides nothing it has not
        // already hidden.
        SceneBehaviour.current = null;
        yield return closing.inScene.SetVisibility(false);
        closing.isLoaded = false;
        yield return SceneManager.UnloadSceneAsync(closing.mySceneSO.buildName);
        // The unload event fires before the next scene opens. If that scene is already open lower
        // down, OpenCr returns to it.
        if (SceneBehaviour.OnUnloadComplete != null)
            SceneBehaviour.OnUnloadComplete(closing.mySceneSO);
        yield return OpenCr(sceneSO);
    }
}
