// Stand-in for UnityEngine.SceneManagement: a scene is what the host's builder for its name
// makes (UnityHost.scenes); loading runs the builder, unloading destroys the scene's root objects.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AsyncOperation : CustomYieldInstruction
    {
        readonly int _frame = UnityHost.frameCount;
        public bool isDone => UnityHost.frameCount > _frame;
        public override bool keepWaiting => !isDone;
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        static readonly Dictionary<string, List<GameObject>> _loaded = new Dictionary<string, List<GameObject>>();

        /// <summary>
        /// The mode is ignored, so Single keeps every other loaded scene, which Unity unloads; the
        /// scene is built at once, not over later frames.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (!UnityHost.scenes.TryGetValue(sceneName, out var build))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
                return null;
            }
            var objects = UnityHost.sceneObjects = new List<GameObject>();
            try { build(); }
            finally { UnityHost.sceneObjects = null; }
            _loaded[sceneName] = objects;
            return new AsyncOperation();
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            if (_loaded.TryGetValue(sceneName, out var objects))
                foreach (var go in objects)
                    if (go && go.transform.parent == null) Object.Destroy(go);
            _loaded.Remove(sceneName);
            return new AsyncOperation();
        }
    }
}
