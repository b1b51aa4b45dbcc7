// The tests' one helper: each test starts a fresh run of the stand-in engine, boots the game as the
// example host does (its scenes built as the scene files would hold them) on a data folder of this
// test run, and reaches the objects and input as a player would. FreshStart gives what a new
// process would see: the game's static side started anew, in a load context of its own.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    /// <summary>
    /// One data folder serves the whole run. The static constructor points the host at it before
    /// any test starts.
    /// </summary>
    protected static readonly string DataPath = NewDataPath();

    static GameTest() => UnityHost.persistentDataPath = DataPath;

    protected GameTest()
    {
        UnityHost.Reset();
        UnityHost.debugBuild = false;
        // Static delegates outlive a test. Nulling them keeps handlers hooked up by an earlier
        // test's objects from firing in this one.
        foreach (var type in typeof(Bubble).Assembly.GetTypes().Where(t => !t.Name.Contains('<')))
            foreach (var field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                if (typeof(Delegate).IsAssignableFrom(field.FieldType)) field.SetValue(null, null);
        // Every test starts with no progress, story play and level (1,0).
        ProgressLoaderSaver.ResetProgress();
        CurrentLevel.playType = PlayType.story;
        CurrentLevel.SetLevel(new LevelInfo(1, 0));
    }

    // Unity logs what a script throws and goes on; here it fails the test.
    public void Dispose() => Assert.DoesNotContain(UnityHost.log, l => l.StartsWith("Exception") || l.StartsWith("Error"));

    protected static string NewDataPath() => Directory.CreateTempSubdirectory("spitkiss-").FullName;

    // Boots the game and waits until the menu is open.
    protected static void Boot()
    {
        Scenes.Boot();
        Wait(3);
        Assert.Equal("Menu", Top);
    }

    protected static void Wait(float seconds) => UnityHost.Seconds(seconds);
    protected static string Top => SceneBehaviour.current.mySceneSO.buildName;
    /// <summary>
    /// First throws when no object of the type exists, so a missing object fails the test here.
    /// </summary>
    protected static T Find<T>() where T : Object => Object.FindObjectsOfType<T>().First();
    protected static T[] FindAll<T>() where T : Object => Object.FindObjectsOfType<T>();
    // The menu's button into the level select
    protected static SceneButton LevelsButton => FindAll<SceneButton>().Single(b => b.gotoScene == Scenes.levelSelect);
    protected static bool Logged(string text) => UnityHost.log.Any(l => l.Contains(text));

    protected static void Open(SceneSO scene)
    {
        SceneLoader.instance.LoadScene(scene, false);
        Wait(1);
        Assert.Equal(scene.buildName, Top);
    }

    /// <summary>
    /// Stats(5, 2) gives time 5, realtime 6, jumps 2 and three false gems. Gems are taken only when
    /// exactly three are passed.
    /// </summary>
    protected static LevelStats Stats(float time, int jumps, params bool[] gems) =>
        new LevelStats(true) { isCompleted = true, time = time, realtime = time + 1, jumps = jumps, gems = gems.Length == 3 ? gems : new bool[3] };

    /// <summary>
    /// The key is held for one frame and released for one, so both the down frame and the up frame
    /// are seen.
    /// </summary>
    protected static void Press(KeyCode key)
    {
        UnityHost.keys.Add(key);
        UnityHost.Step();
        UnityHost.keys.Remove(key);
        UnityHost.Step();
    }

    // A click on a control (a Button or Toggle on the object) as the event system sends it.
    protected static void Click(Component control)
    {
        // Every click handler on the object gets the click at the object's position, then one
        // frame runs.
        foreach (var h in control.GetComponents<IPointerClickHandler>()) h.OnPointerClick(Pointer(control.transform.position));
        UnityHost.Step();
    }

    // From the menu: Play, then the level select's selected (current) level is clicked to play it.
    protected static void PlayCurrentLevel()
    {
        Click(LevelsButton);
        Wait(2);
        // A level still needs clicking only when the level select opened.
        if (Top == "LevelSelect") Click(LevelButton.selectedLevelButton);
        Wait(2);
        Assert.Equal("Level", Top);
    }

    // Aims by dragging from the screen's middle; Release lets go: a shot of the player's.
    protected static void Aim(Vector2 drag)
    {
        var start = new Vector2(540, 900);
        UnityHost.mousePosition = start;
        Find<TouchInputHandler>().OnPointerDown(Pointer(start));
        UnityHost.Step();
        UnityHost.mousePosition = start + drag;
        UnityHost.Frames(10);
    }

    protected static void Release()
    {
        // Lets go where the mouse last was, which is the end of the aim.
        Find<TouchInputHandler>().OnPointerUp(Pointer(Input.mousePosition));
        UnityHost.Step();
    }

    // The shot from the spawn point into the example level's goal.
    protected static void ShootIntoTheGoal()
    {
        Aim(new Vector2(-100, 173));
        Release();
        Wait(1.5f);
    }

    protected static PointerEventData Pointer(Vector2 position, Vector2 delta = default) =>
        new PointerEventData(EventSystem.current) { position = position, delta = delta };

    // A drag as the event system sends it to the handlers on one object, in steps of delta.
    protected static void Drag(Component target, Vector2 from, Vector2 delta, int steps = 5)
    {
        // Handlers get the drag in event system order: initialize, begin at the first step, one
        // drag per frame, then end at the last position.
        var handlers = target.GetComponents<IEventSystemHandler>();
        foreach (var h in handlers.OfType<IInitializePotentialDragHandler>()) h.OnInitializePotentialDrag(Pointer(from));
        foreach (var h in handlers.OfType<IBeginDragHandler>()) h.OnBeginDrag(Pointer(from + delta));
        for (var i = 1; i <= steps; i++)
        {
            foreach (var h in handlers.OfType<IDragHandler>()) h.OnDrag(Pointer(from + delta * i, delta));
            UnityHost.Step();
        }
        foreach (var h in handlers.OfType<IEndDragHandler>()) h.OnEndDrag(Pointer(from + delta * steps, delta));
    }

    // The game's static side as a new process starts it: Stubs and Game loaded anew, on a data folder.
    protected sealed class FreshStart : AssemblyLoadContext
    {
        /// <summary>
        /// A collectible context. The data folder is set on this context's own host before anything
        /// reads it, and the feature flag before the caller's first Get.
        /// </summary>
        public FreshStart(string dataPath, string featureToSet = null) : base(true)
        {
            Type("UnityEngine.UnityHost").GetField("persistentDataPath").SetValue(null, dataPath);
            if (featureToSet != null)
            {
                var features = Get("FeaturesManager", "instance");
                features.GetType().GetField(featureToSet).SetValue(features, true);
            }
        }

        /// <summary>
        /// Returning null for every other assembly falls back to the default context, so the
        /// framework and test types stay shared.
        /// </summary>
        protected override Assembly Load(AssemblyName name) =>
            name.Name == "Stubs" || name.Name == "Game" ? LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll")) : null;

        /// <summary>
        /// Searches Game first, then Stubs.
        /// </summary>
        public Type Type(string name) => LoadFromAssemblyName(new AssemblyName("Game")).GetType(name) ?? LoadFromAssemblyName(new AssemblyName("Stubs")).GetType(name);

        public object Get(string type, string member)
        {
            var t = Type(type);
            // Tries a property first, then a field.
            return t.GetProperty(member)?.GetValue(null) ?? t.GetField(member).GetValue(null);
        }

        public object Call(string type, string method, params object[] args) => Type(type).GetMethod(method).Invoke(null, args);

        public object Level(int world, int level) => Activator.CreateInstance(Type("LevelInfo"), world, level);

        /// <summary>
        /// Follows public fields along a dotted path such as "levelStats.time".
        /// </summary>
        public static object Field(object o, string path) =>
            path.Split('.').Aggregate(o, (x, name) => x.GetType().GetField(name).GetValue(x));
    }
}
