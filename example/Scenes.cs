// The example host's part of Unity's work: what each scene holds, built in code as the scene
// files would hold it (objects, components, Inspector values, button wiring), and the boot
// objects. Art is a blank placeholder sprite.
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Builds every object the game expects to find in its scenes, and keeps the shared assets they
/// point to. The nine SceneSO fields, the layer constants and the shared sprite are read by the
/// scene builders below, so Boot must run before any of them.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Each field is filled in Boot by So, with a buildName equal to the key that scene's builder
    /// is registered under, for example "Level" for level.
    /// </summary>
    public static SceneSO splash, menu, levelSelect, level, settings, complete, comic, end, builder;
    /// <summary>
    /// One sprite shared by every Img and by most sprite fields. Places that call Blank() instead
    /// get a distinct sprite object of their own.
    /// </summary>
    public static readonly Sprite blank = Blank();
    static GameObject _prefabs;

    /// <summary>
    /// Layer indices used as GameObject layers and, shifted, as physics masks. Player is 13, which
    /// Boot names "Bubble".
    /// </summary>
    public const int Ground = 8, Deadly = 9, Bouncy = 10, Water = 11, Register = 12, Player = 13;

    // Builds the boot objects and registers every scene; the game starts on the next frame.
    public static void Boot()
    {
        // Comes first because Canvas sizes every canvas from Screen.width and Screen.height, which
        // are 1080 and 1920 after this call.
        UnityHost.SetScreen(1080, 1920, 400);
        string[] layers = { "Ground", "Deadly", "Bouncy", "Water", "Register", "Bubble" };
        // Names layers 8 to 13 in order: for i = 5, Ground + i = 13 gets "Bubble", the same index
        // as the Player constant.
        for (var i = 0; i < layers.Length; i++) UnityHost.layerNames[Ground + i] = layers[i];
        // The SceneSOs have to exist before the builders run, since builders wire them into
        // buttons and loaders, for example menu into the splash and level into the level buttons.
        splash = So("Splash"); menu = So("Menu"); levelSelect = So("LevelSelect"); level = So("Level");
        settings = So("Settings"); complete = So("Complete"); comic = So("Comic"); end = So("End"); builder = So("Builder");
        UnityHost.scenes["Splash"] = Splash;
        UnityHost.scenes["Menu"] = Menu;
        UnityHost.scenes["LevelSelect"] = LevelSelect;
        UnityHost.scenes["Level"] = Level;
        UnityHost.scenes["Settings"] = Settings;
        UnityHost.scenes["Complete"] = Complete;
        UnityHost.scenes["Comic"] = Comic;
        UnityHost.scenes["End"] = End;
        // Builder has no builder method: its scene holds only the root, an InSceneComplete and the
        // SceneBehaviour that Scene adds.
        UnityHost.scenes["Builder"] = () => Scene(builder, root => root.AddComponent<InSceneComplete>());
        // Prefab templates are parented here. The object is inactive, so templates under it do not
        // wake while they sit as templates.
        _prefabs = new GameObject("Prefabs");
        _prefabs.SetActive(false);

        // Boot stays inactive while it is filled. The components added below therefore wake only
        // at the SetActive at the end, with every field already set.
        var boot = Root("Boot");
        var camera = Go("Main Camera", boot.transform, false);
        camera.transform.position = new Vector3(0, 0, -10);
        // Add creates the component, runs the setter on it and returns it. The camera is a child
        // of Boot at z = -10, and its Camera component is handed to the manager.
        Add<CameraManager>(boot, c => { c.cam = camera.AddComponent<Camera>(); c.widescreenAspect = 0.75f; });
        boot.AddComponent<EventSystem>();
        boot.AddComponent<EventSystemHelper>();
        boot.AddComponent<AnalyticsManager>();
        // Two colour assets, keyed "backup" and "level", each with the same three colours.
        Add<ColorManager>(boot, c => { c.backupWorldColorsSO = Colors("backup"); c.worldColorSOs = new[] { Colors("level") }; });
        // Holds the overlay UI that lives next to every scene: the transition cover, progress
        // dots, selector, pointer and the developer tools.
        var canvas = Canvas("Overlay", boot.transform);

        var cover = Stretch(Go("Transition", canvas));
        var emojis = Go("LoadingEmojis", cover.transform);
        // Builds two emoji sequences, both for level 1-1: the first (true) is positioned at the
        // start, the second at the end.
        var sequences = new[] { true, false }.Select(isStart => Add<EmojiSequenceSO>(ScriptableObject.CreateInstance<EmojiSequenceSO>(), s =>
            { s.levelInfo = new LevelInfo(1, 1); s.positioning = isStart ? EmojiPositioning.start : EmojiPositioning.end; s.emoji = blank; })).ToArray();
        // The controller gets its own Canvas and four images parented under LoadingEmojis. It
        // eases in with OutBack and out with InBack.
        Add<LoadingEmojisController>(emojis, l =>
        {
            l.emojis = ScriptableObject.CreateInstance<EmojiSequenceSetSO>();
            l.emojis.sequences = sequences;
            l.bubble1Image = Img("Bubble1", emojis.transform); l.bubble2Image = Img("Bubble2", emojis.transform);
            l.emoji1Image = Img("Emoji1", emojis.transform); l.emoji2Image = Img("Emoji2", emojis.transform);
            l.canvas = emojis.AddComponent<Canvas>();
            l.inEase = Ease.OutBack; l.outEase = Ease.InBack;
        });
        // This must follow the controller's creation, because GetComponent on emojis has to find
        // the LoadingEmojisController added above. The CanvasGroup sits on the cover itself.
        var transition = Add<TransitionCanvas>(cover.gameObject, t => { t.canvasGroup = cover.gameObject.AddComponent<CanvasGroup>(); t.loadingEmojisController = emojis.GetComponent<LoadingEmojisController>(); });
        var indicator = Go("LoadingIndicator", cover.transform);
        // The fill and frame images sit under Spinner, the object the indicator controls, so
        // toggling that object shows or hides both.
        Add<LoadingIndicator>(indicator, l => { l.transitionCanvas = transition; l.gameObjectToControl = Go("Spinner", indicator.transform); l.filledImage = Img("Fill", l.gameObjectToControl.transform); l.frameImage = Img("Frame", l.gameObjectToControl.transform); });

        var dot = Go("ProgressDot", _prefabs.transform);
        // The dot template lives under Prefabs. Its inner image uses white when active and fully
        // transparent when hidden.
        Add<ProgressionDot>(dot, d => { d.innerDot = Img("Inner", dot.transform); d.activeColor = Color.white; d.hideColor = Color.clear; });
        var progress = Go("Progress", canvas);
        // New dots are parented to the Progress object itself.
        Add<Progress>(progress, p => { p.progressDotPrefab = dot; p.progressDotParent = progress.transform; });
        Go("Selector", canvas).AddComponent<Selector>();
        var pointer = Go("Pointer", canvas);
        Add<Pointer>(pointer, p => { p.pointerImage = pointer.AddComponent<Image>(); p.pointerRectTransform = (RectTransform)pointer.transform; p.pointerNeutral = Blank(); p.pointerPress = Blank(); });
        DevTools(canvas);
        // Added last, once every object that scenes can reach exists. The array order matches the
        // registration order above, and splash is the start scene.
        Add<SceneLoader>(boot, s => { s.scenes = new[] { splash, menu, levelSelect, level, settings, complete, comic, end, builder }; s.startScene = splash; });
        boot.SetActive(true);
    }

    // The developer's tools over every scene: a control shown in a development build opens the panel.
    static void DevTools(Transform canvas)
    {
        // The DevButton object holds the panel logic but no Button component. Clicks reach it
        // through DevOpen below.
        var dev = Go("DevButton", canvas);
        var devPanel = Go("DevPanel", canvas);
        var devButton = Add<DevButton>(dev, d => { d.devPanel = devPanel; d.buttonText = Txt("Text", dev.transform); });
        // Wires DevOpen to the DevButton's Click. It is shown only when Debug.isDebugBuild is
        // true, and hidden otherwise.
        Btn(Go("DevOpen", canvas), devButton.Click).gameObject.SetActive(Debug.isDebugBuild);
        var hideUi = Go("HideUI", devPanel.transform).AddComponent<DevUIToggle>();
        // Each toggle change is pushed into the DevUIToggle's Change property.
        hideUi.gameObject.AddComponent<Toggle>().onValueChanged.AddListener(on => hideUi.Change = on);
        var zoom = Go("Zoom", devPanel.transform).AddComponent<DevZoomSlider>();
        var slider = zoom.gameObject.AddComponent<Slider>();
        // The range is 0 to 20, as Slider's minimum stays at 0. The value is set before the
        // listener is added, so this first value of 5 is not pushed into the zoom.
        slider.maxValue = 20;
        slider.value = 5;
        slider.onValueChanged.AddListener(size => zoom.Change = size);
        var follow = Go("Follow", devPanel.transform).AddComponent<CamFollowSpitButton>();
        follow.gameObject.AddComponent<Toggle>().onValueChanged.AddListener(on => follow.Change = on);
    }

    /// <summary>
    /// Splash holds only its InScene, with a 1.5 second splash time and menu as the scene to load.
    /// </summary>
    static void Splash() => Scene(splash, root => Add<InSceneSplash>(root, s => { s.splashTime = 1.5f; s.sceneToLoad = menu; }));

    static void Menu()
    {
        // The language buttons are collected while the scene is filled. Init runs in afterWake,
        // once the root is active.
        var languages = new List<ChooseLanguageButton>();
        Scene(menu, root =>
    {
        var canvas = Canvas("Canvas", root.transform);
        // The WideScreen rect fills the canvas. Pages hangs under it, so the widescreen toggle's
        // object is the pages' parent.
        var toggle = Stretch(Go("WideScreen", canvas)).gameObject.AddComponent<WideScreenToggle>();
        var content = Go("Pages", toggle.transform);
        var pages = (RectTransform)content.transform;
        pages.anchorMin = new Vector2(0, 0); pages.anchorMax = new Vector2(0, 1); pages.pivot = new Vector2(0, 0.5f);
        // Pages is anchored to the left edge at full height. Its width is two screens, 2 × 1080 =
        // 2160, for the swipe menu to move across.
        pages.sizeDelta = new Vector2(2 * 1080, 0);
        var swipe = Add<SwipeMenus>(content, s => { s.wideScreenToggle = toggle; s.rootCanvasRectTransform = (RectTransform)canvas; });
        var tile = Go("Tile", _prefabs.transform);
        Add<ScrollWheelTile>(tile, t => { t.titleText = Txt("Title", tile.transform); t.iconImage = Img("Icon", tile.transform); });
        // The tile template gets a Button that calls its own ScrollWheelTile.Click.
        Btn(tile, tile.GetComponent<ScrollWheelTile>().Click);
        swipe.scrollWheelTilePlacer = Add<ScrollWheelTilePlacer>(Go("Wheel", canvas), p =>
        {
            // Tiles are spaced 30 degrees apart with a wrap angle of 60. Echelons are parented
            // under Pages.
            p.angleBetween = 30; p.wrapAngle = 60; p.echelonParent = content.transform; p.wideScreenToggle = toggle; p.tilePrefab = tile;
            p.rootCanvasRectTransform = (RectTransform)canvas;
            // Three items in order Settings, Play, Stats. Each item carries an echelon page
            // template built under Prefabs.
            p.menuItemSOs = new[] { Item("Settings", SettingsPage()), Item("Play", PlayPage()), Item("Stats", StatsPage()) };
        });
        // Two swipers, one for each direction: -1 and 1.
        foreach (var direction in new[] { -1, 1 }) Go("Swiper" + direction, canvas).AddComponent<SelectableSwiper>().direction = direction;
        foreach (var language in new[] { "English", "Svenska" })
        {
            var button = Go(language, canvas);
            // Each button's GameObject name is the language name, which the afterWake step passes
            // to Init as b.name.
            languages.Add(Add<ChooseLanguageButton>(button, b => b.text = Txt("Text", button.transform)));
            Btn(button, button.GetComponent<ChooseLanguageButton>().Click);
        }
        var privacy = Go("Privacy", canvas);
        privacy.AddComponent<Image>();
        privacy.AddComponent<PrivacyPolicyButton>();
        Btn(privacy, privacy.GetComponent<PrivacyPolicyButton>().Click);
        Txt("Version", canvas).gameObject.AddComponent<AutoVersionNumber>();
        // Ymer is a non-UI child of the root and not of the canvas. The PC reminder sits on the
        // canvas.
        Add<InSceneMenu>(root, m => { m.canvas = canvas.gameObject; m.ymerStuff = Go("Ymer", root.transform, false); m.pcReminder = Go("PcReminder", canvas).AddComponent<PcReminder>(); });
    }, root => languages.ForEach(b => b.Init(b.name)));
    }

    /// <summary>
    /// Each menu item gets its own MenuItemSO, with the shared blank sprite as its icon.
    /// </summary>
    static MenuItemSO Item(string title, GameObject echelon) => Add<MenuItemSO>(ScriptableObject.CreateInstance<MenuItemSO>(), m => { m.title = title; m.icon = blank; m.echelonPrefab = echelon; });

    /// <summary>
    /// Page templates are anchored to the left edge at full height and pivoted left-middle, the
    /// same layout as the Pages container.
    /// </summary>
    static GameObject Page(string name)
    {
        var page = Go(name, _prefabs.transform);
        var rt = (RectTransform)page.transform;
        rt.anchorMin = new Vector2(0, 0); rt.anchorMax = new Vector2(0, 1); rt.pivot = new Vector2(0, 0.5f);
        return page;
    }

    static GameObject SettingsPage()
    {
        var page = Page("SettingsPage");
        var panel = Go("Panel", page.transform);
        // The settings echelon moves its panel, with a disappear Y of -1500.
        Add<SettingsEchelon>(page, e => { e.panelTransform = (RectTransform)panel.transform; e.disappearY = -1500; });
        Add<SettingsPanel>(panel, p =>
        {
            p.musicSlider = Go("Music", panel.transform).AddComponent<Slider>(); p.musicSlider.maxValue = 100;
            p.effectsSlider = Go("Effects", panel.transform).AddComponent<Slider>(); p.effectsSlider.maxValue = 100;
            p.musicButton = Go("MusicMute", panel.transform).AddComponent<Button>();
            p.effectsButton = Go("EffectsMute", panel.transform).AddComponent<Button>();
            p.invertToggle = Go("Invert", panel.transform).AddComponent<Toggle>();
            p.playButton = Go("Play", panel.transform).AddComponent<Button>();
            // These two buttons call panel methods directly, while the other controls are only
            // handed to the panel as fields.
            Btn(Go("ResetProgress", panel.transform), p.ResetProgress);
            Btn(Go("UnlockAll", panel.transform), p.UnlockAll);
        });
        return page;
    }

    static GameObject PlayPage()
    {
        var page = Page("PlayPage");
        page.AddComponent<Echelon>();
        var play = Go("Play", page.transform);
        // Play goes to level select with a transition, and it also fires on the "A" button.
        Add<SceneButton>(play, s => { s.gotoScene = levelSelect; s.doTransition = true; s.triggerOnButton = "A"; });
        Btn(play, play.GetComponent<SceneButton>().Click);
        var levels = Go("Levels", page.transform);
        Add<MenuButton>(levels, m => m.levelSelectScene = levelSelect);
        Btn(levels, levels.GetComponent<MenuButton>().Click);
        return page;
    }

    static GameObject StatsPage()
    {
        var page = Page("StatsPage");
        var area = Go("Area", page.transform);
        // The echelon gets Area as its individual area. Cards are stacked by a VerticalLayoutGroup
        // inside Viewport.
        Add<StatsEchelon>(page, e => e.individualArea = (RectTransform)area.transform);
        var viewport = Go("Viewport", area.transform);
        var cards = Go("Cards", viewport.transform);
        cards.AddComponent<VerticalLayoutGroup>();
        // The 600-unit scroll interval matches the 600-unit card height set below.
        Add<StatsScroll>(area, s => { s.content = (RectTransform)cards.transform; s.viewport = (RectTransform)viewport.transform; s.yIntervals = 600; });
        var card = Go("StatsCard", _prefabs.transform);
        ((RectTransform)card.transform).sizeDelta = new Vector2(900, 600);
        Add<StatsCard>(card, c =>
        {
            c.organSprites = new[] { blank, blank, blank }; c.superGemSprite = blank;
            c.timeText = Txt("Time", card.transform); c.realtimeText = Txt("Realtime", card.transform); c.jumpText = Txt("Jumps", card.transform);
            c.gemsText = Txt("Gems", card.transform); c.challengeText = Txt("Challenges", card.transform);
            c.organImage = Img("Organ", card.transform); c.gemImage = Img("Gem", card.transform); c.challengeArea = Go("Challenge", card.transform);
        });
        Btn(card, card.GetComponent<StatsCard>().Click);
        // Unlike the stats card, the lock card is a live child of Cards and not a template. The
        // spawner receives it as an existing object.
        var lockCard = Go("LockCard", cards.transform);
        // Add returns the StatsLock, so its Click is wired in the same line that creates it.
        Btn(lockCard, Add<StatsLock>(lockCard, l => l.lockImageTransform = Img("Lock", lockCard.transform).transform).Click);
        Add<StatsSpawner>(page, s => { s.statsCardPrefab = card; s.parentTransform = cards.transform; s.lockCard = lockCard; });
        Add<StatsProgress>(page, s => s.statsImage = Img("Progress", page.transform));
        return page;
    }

    static void LevelSelect() => Scene(levelSelect, root =>
    {
        var canvas = Canvas("Canvas", root.transform);
        var toggleRect = Stretch(Go("WideScreen", canvas));
        toggleRect.gameObject.AddComponent<WideScreenToggle>();
        var worlds = Go("Worlds", toggleRect);
        var worldsRect = (RectTransform)worlds.transform;
        // Worlds is pinned at the left-middle of the widescreen rect, with its pivot there too.
        // The horizontal layout then lines up the spawned world columns.
        worldsRect.anchorMin = worldsRect.anchorMax = worldsRect.pivot = new Vector2(0, 0.5f);
        worlds.AddComponent<HorizontalLayoutGroup>();
        var swipe = Add<SwipeWorlds>(worlds, s => { s.wideScreenToggle = toggleRect; s.rootCanvasRectTransform = (RectTransform)canvas; });
        // The background receives the Worlds rect as its target, to follow the world strip.
        Add<MoveBackground>(Img("Background", canvas).gameObject, m => { m.myRectTransform = (RectTransform)m.transform; m.targetRectTransform = worldsRect; });

        // A world template is 1080 × 1600. Its 1080 × 1400 viewport clips the level column.
        var world = Go("World", _prefabs.transform);
        ((RectTransform)world.transform).sizeDelta = new Vector2(1080, 1600);
        var viewport = Go("Viewport", world.transform);
        ((RectTransform)viewport.transform).sizeDelta = new Vector2(1080, 1400);
        var column = Go("Levels", viewport.transform);
        column.AddComponent<VerticalLayoutGroup>();
        Add<LevelButtonSpawner>(column, s => { s.buttonPrefab = LevelButtonPrefab(); s.worldBackgroundSprites = new[] { blank, blank, blank }; s.bgImage = Img("Background", world.transform); });
        // This works only because the Add above has already set bgImage. WorldImage goes onto that
        // same background image.
        column.GetComponent<LevelButtonSpawner>().bgImage.gameObject.AddComponent<WorldImage>();
        Add<FitToCanvasWidth>(world, f => f.autoFindWideScreenToggle = true);
        world.AddComponent<HideLevelsOffScreen>().canvas = world.AddComponent<Canvas>();
        // The scroller is handed the column's spawner, so it can relate scrolling to the spawned
        // level buttons.
        var scrollable = Add<VerticalScrollable>(world, v => { v.content = (RectTransform)column.transform; v.viewport = (RectTransform)viewport.transform; v.levelButtonSpawner = column.GetComponent<LevelButtonSpawner>(); });
        world.AddComponent<VerticalScrollableInView>().verticalScrollable = scrollable;
        Add<VerticalScrollableCurrentClick>(world, v => { v.verticalScrollable = scrollable; v.rectTransform = (RectTransform)world.transform; });
        // Custom levels are hidden, and each spawned world is built from the template above.
        var spawner = Add<WorldButtonSpawner>(worlds, w => { w.worldButtonPrefab = world; w.hideCustomLevels = true; w.swipeWorlds = swipe; });

        foreach (var direction in new[] { -1, 1 })
        {
            // Direction 1 makes "Left" with isRightArrow false. Direction -1 makes "Right" with
            // isRightArrow true.
            var arrow = Go(direction > 0 ? "Left" : "Right", canvas);
            Add<ArrowClicker>(arrow, a => { a.direction = direction; a.swipeWorlds = swipe; });
            Add<ArrowHider>(arrow, a => { a.isRightArrow = direction < 0; a.image = arrow.AddComponent<Image>(); a.swipeWorlds = swipe; });
            arrow.AddComponent<ArrowBouncer>();
            Btn(arrow, arrow.GetComponent<ArrowClicker>().Click);
        }
        var info = Go("LevelInfo", canvas);
        Add<LevelInfoDisplay>(info, d =>
        {
            // The chained assignment gives all three gem states the shared blank sprite.
            d.blueprintToSpriteOptions = SpriteOptions(); d.gemNotCaptured = d.gemCaptured = d.gemSuperCaptured = blank;
            d.levelText = Txt("Level", info.transform); d.levelSilhuette = Img("Silhouette", info.transform);
            d.statsArea = Go("Stats", info.transform); d.timeText = Txt("Time", d.statsArea.transform);
            d.realTimeText = Txt("Realtime", d.statsArea.transform); d.jumpText = Txt("Jumps", d.statsArea.transform);
            // Builds three gem images, Gem0 to Gem2, under the stats area.
            d.gemImages = new[] { 0, 1, 2 }.Select(i => Img("Gem" + i, d.statsArea.transform)).ToArray();
            d.challengeArea = Go("Challenge", info.transform); d.challengeToggle = Go("Toggle", d.challengeArea.transform).AddComponent<Toggle>();
        });
        // Clicking the info panel calls Activate rather than a Click method.
        Btn(info, info.GetComponent<LevelInfoDisplay>().Activate);
        var back = Go("Back", canvas);
        // Back also fires on the "B" button and uses a transition.
        Add<BackButton>(back, b => { b.doTransition = true; b.clickOnButton = "B"; });
        Btn(back, back.GetComponent<BackButton>().Click);
        Add<InSceneLevelSelect>(root, s => { s.canvas = canvas.gameObject; s.worldButtonSpawner = spawner; s.levelSceneSo = level; });
    });

    /// <summary>
    /// Each call makes a new asset: transparent base, opaque white lines and a 32 × 32 level size.
    /// The info display and the button template each get their own copy.
    /// </summary>
    static BlueprintToSpriteOptionsSO SpriteOptions() => Add<BlueprintToSpriteOptionsSO>(ScriptableObject.CreateInstance<BlueprintToSpriteOptionsSO>(), o =>
        { o.baseColor = new Color32(0, 0, 0, 0); o.lineColor = new Color32(255, 255, 255, 255); o.levelSize = new Vector2Int(32, 32); });

    /// <summary>
    /// The template is 200 × 200 under Prefabs. The spawner instances it for each level.
    /// </summary>
    static GameObject LevelButtonPrefab()
    {
        var button = Go("LevelButton", _prefabs.transform);
        ((RectTransform)button.transform).sizeDelta = new Vector2(200, 200);
        // The art squashes on a child of its own, so that the button's own scale can show the selection
        var art = Go("Art", button.transform);
        ((RectTransform)art.transform).sizeDelta = new Vector2(200, 200);
        art.AddComponent<LevelButtonAnimator>().scaleFactor = 0.00001f; // the default suits world units; a pixel is about a hundredth of one
        // Add runs before Btn, so lb and its devButtons exist when the developer buttons are wired
        // below.
        var lb = Add<LevelButton>(button, b =>
        {
            b.levelScene = level; b.builderScene = builder; b.selectScale = 1.2f; b.selectTime = 0.2f;
            // worldSprites and worldStars share one array object, so a change to one is seen
            // through the other.
            b.worldSprites = b.worldStars = new[] { blank, blank, blank }; b.worldColors = new[] { Color.white, Color.red, Color.white };
            b.blueprintToSpriteOptions = SpriteOptions(); b.playSprite = blank; b.lonelynessSprite = Blank();
            b.devButtons = Go("Dev", button.transform); b.customButtons = Go("Custom", button.transform);
            b.buttonImage = art.AddComponent<Image>(); b.silhuetteImage = Img("Silhouette", art.transform);
            b.playImageContainer = Go("Play", art.transform).transform; b.playImage = Img("PlayImage", b.playImageContainer);
            // The lock image is disabled in the template.
            b.lockedImage = Img("Lock", art.transform); b.lockedImage.enabled = false; b.starImage = Img("Star", art.transform);
            b.selectedImage = Img("Selected", art.transform); b.levelText = Txt("Number", art.transform);
        });
        Btn(button, lb.Click);
        var dev = lb.devButtons.transform;
        // Passes true for the left-hand move and false for the right-hand move, both for levels
        // and for worlds below.
        Btn(Go("MoveLeft", dev), () => lb.MoveLevel(true));
        Btn(Go("MoveRight", dev), () => lb.MoveLevel(false));
        Btn(Go("Remove", dev), lb.Remove);
        Btn(Go("Duplicate", dev), lb.Duplicate);
        Btn(Go("WorldLeft", dev), () => lb.MoveWorld(true));
        Btn(Go("WorldRight", dev), () => lb.MoveWorld(false));
        return button;
    }

    static void Level() => Scene(level, root =>
    {
        // A non-UI object on layer 13 with its own body, circle collider and sprite renderer.
        var bubble = Go("Bubble", root.transform, false);
        bubble.layer = Player;
        Add<Bubble>(bubble, b => { b.rb = bubble.AddComponent<Rigidbody2D>(); b.circleCollider = bubble.AddComponent<CircleCollider2D>(); b.spriteRenderer = bubble.AddComponent<SpriteRenderer>(); });
        var spawn = Go("Spawn", root.transform, false);
        spawn.transform.position = new Vector3(0, 2);
        // The spawner sits on the root and spawns at (0, 2), with a 0.5 second respawn time.
        Add<BubbleSpawnController>(root, s => { s.spawnPoint = spawn.transform; s.respawnTime = 0.5f; });
        // Each Block is a box collider of the given size on the given layer: a 20 × 1 floor, a 1 ×
        // 10 deadly wall on the right and one on the left.
        Block("Floor", root, Ground, new Vector2(0, 0), new Vector2(20, 1));
        Block("Spikes", root, Deadly, new Vector2(8, 5), new Vector2(1, 10));
        var spring = Block("Spring", root, Ground, new Vector2(-8, 5), new Vector2(1, 10));
        Add<RegisterTrajectory>(spring, r => { r.spriteRenderer = spring.GetComponent<SpriteRenderer>(); r.highlightColor = Color.red; });
        // The goal is on layer 0 and is a trigger. It names complete and end as the scenes for
        // winning.
        Add<WinZone>(Block("Goal", root, 0, new Vector2(-4, 5), new Vector2(2, 2)), w => { w.completeScene = complete; w.endScene = end; w.GetComponent<BoxCollider2D>().isTrigger = true; });
        var trajectory = Go("Trajectory", root.transform, false);
        trajectory.AddComponent<LineRenderer>();
        Add<Trajectory>(trajectory, t =>
        {
            t.vertexCount = 40; t.timeScale = 0.05f; t.minimumShot = 0.1f; t.maxLength = 12; t.waterMaxLength = 3;
            // Ground, Deadly and Bouncy give 256 + 512 + 1024 = 1792, the same mask for both
            // directions.
            t.groundLayerUp = t.groundLayerDown = (1 << Ground) | (1 << Deadly) | (1 << Bouncy);
            // The register mask is 1 << 12 = 4096.
            t.registerOnlyLayer = 1 << Register; t.minimumLegalLengthWhileAttached = 0.5f;
            t.minimumEndWidth = 0.1f; t.maximumEndWidth = 0.3f; t.activeColor = Color.white; t.inactiveColor = Color.red;
            t.shadowBirdie = Go("Shadow", root.transform, false).transform;
        });
        root.AddComponent<StatsRecorder>();
        Add<ShotTimeManager>(root, s => s.slowTimeScale = 0.3f);
        Add<ComicLoader>(root, c =>
        {
            c.levelScene = level; c.comicScene = comic;
            c.comics = new[] { Add<ComicSO>(ScriptableObject.CreateInstance<ComicSO>(), s => { s.beforeLevel = new LevelInfo(1, 1); s.frames = new[] { blank, blank, blank }; }) };
        });
        root.AddComponent<InSceneLevel>();

        var canvas = Canvas("Canvas", root.transform);
        // The touch handler must exist before the ShotManager below, which receives it as a field.
        var touch = Stretch(Go("Touch", canvas)).gameObject.AddComponent<TouchInputHandler>();
        Add<ShotManager>(root, s =>
        {
            s.magnitude = 10; s.precisionFactor = 0.3f; s.totalNormalJumps = 1; s.totalDoubleJumps = 0;
            // The shot manager is bound to level as its scene, with one normal jump and no double
            // jumps.
            s.ignoreRenderFrames = 2; s.minShotTime = 0.1f; s.touchInputHandler = touch; s.mySceneSO = level; s.maxDistance = 0.5f;
        });
        var stick = Go("Stick", canvas);
        stick.AddComponent<Stick>();
        var thumb = Go("Thumb", stick.transform);
        thumb.AddComponent<Image>();
        // The thumb is a child of the stick and scales by 1.2 when touched. The arrow is handed
        // the thumb's transform.
        Add<Thumb>(thumb, t => { t.followAmount = 1; t.blinkTime = 0.05f; t.touchScale = 1.2f; });
        Add<StickArrow>(Go("Arrow", stick.transform), a => { a.thumb = thumb.transform; a.image = a.gameObject.AddComponent<Image>(); });
        var hud = Go("Hud", canvas);
        var pause = Go("Pause", hud.transform);
        // Pause opens settings from Escape or the "Start" button, and is clickable only while
        // level is the scene.
        Add<SceneButton>(pause, s => { s.gotoScene = settings; s.triggerOnEscape = true; s.triggerOnButton = "Start"; s.onlyClickableInThisScene = level; });
        // Btn is called inside the setter, so the pause Button is created there and handed
        // straight to HideOnZoom. The CanvasGroup goes on the HUD.
        Add<HideOnZoom>(hud, h => { hud.AddComponent<CanvasGroup>(); h.button = Btn(pause, pause.GetComponent<SceneButton>().Click); });
        Add<HideInControllerMode>(Go("TouchControls", canvas), h => h.canvas = h.gameObject.AddComponent<Canvas>());
        // Ties the pause object to settings. The dependence is inverse.
        Add<SceneTreeDependent>(canvas.gameObject, d => { d.sceneDependentGameObject = pause; d.dependOnSceneSO = settings; d.inverselyDependent = true; });
        Add<ControllerDependentSprite>(Go("Hint", hud.transform), c => { c.gameObject.AddComponent<Image>(); c.mouseSprite = Blank(); c.controllerSprite = Blank(); });
        var area = Go("GameArea", canvas);
        Add<WidescreenGameArea>(area, w => { w.borderLeft = Img("Left", area.transform); w.borderRight = Img("Right", area.transform); });
        var target = Go("BubbleTarget", bubble.transform, false);
        // The target name must match the marker's name below for the marker to find the bubble's
        // child target.
        Add<NamedTarget>(target, n => { n.targetName = "bubble"; n.isInWorldSpace = true; });
        Go("Marker", canvas).AddComponent<StayOnTarget>().targetName = "bubble";
        var foreground = Go("Foreground", root.transform, false);
        Add<ForegroundObject>(foreground, f => { f.randomRadius = 1; f.spriteRenderer = foreground.AddComponent<SpriteRenderer>(); f.randomSprites = new[] { Blank(), Blank(), Blank() }; });
        // The bunny template lives under Prefabs. The spawner parents its copy to the level root.
        var bunny = Go("Bunny", _prefabs.transform, false);
        bunny.AddComponent<BunnyBouncer>();
        Add<SinglePrefabSpawner>(root, s => { s.prefab = bunny; s.parentTransform = root.transform; });
    });

    /// <summary>
    /// Builds a non-UI object under the root on the given layer, at the given world position. It
    /// has a box collider of the given size and an empty sprite renderer.
    /// </summary>
    static GameObject Block(string name, GameObject root, int layer, Vector2 position, Vector2 size)
    {
        var go = Go(name, root.transform, false);
        go.layer = layer;
        go.transform.position = position;
        go.AddComponent<BoxCollider2D>().size = size;
        go.AddComponent<SpriteRenderer>();
        return go;
    }

    /// <summary>
    /// Shared by Settings and Complete. It hides at Y = -2000 and animates over 0.3 seconds each
    /// way.
    /// </summary>
    static PauseAnimation Panel(Transform canvas)
    {
        var panel = Go("Panel", canvas);
        return Add<PauseAnimation>(panel, p => { p.hideY = -2000; p.animateInDuration = 0.3f; p.animateOutDuration = 0.3f; p.animatInEase = Ease.OutBack; p.animatOutEase = Ease.InBack; });
    }

    static void Settings() => Scene(settings, root =>
    {
        var canvas = Canvas("Canvas", root.transform);
        var panel = Panel(canvas);
        // The back button and the background both receive the same PauseAnimation.
        Add<PauseBackButton>(Go("Back", panel.transform), b => b.pauseAnimation = panel);
        var bg = Go("Background", canvas);
        Add<BgButton>(bg, b => b.pauseAnimation = panel);
        Btn(bg, bg.GetComponent<BgButton>().Click);
        Add<InSceneSettings>(root, s => s.canvas = canvas.gameObject);
    });

    static void Complete() => Scene(complete, root =>
    {
        var canvas = Canvas("Canvas", root.transform);
        var panel = Panel(canvas);
        // Turns off back-on-drag for this panel.
        panel.backOnDrag = false;
        var p = panel.transform;
        Button nextButton = null;
        // The loop builds Replay and then Next. The last assignment wins, so nextButton ends as
        // the Next button's Button, which the stats display then receives.
        foreach (var next in new[] { false, true })
        {
            var button = Go(next ? "Next" : "Replay", p);
            Add<ReplayButton>(button, r => { r.doGotoNextLevel = next; r.pauseAnimation = panel; });
            nextButton = Btn(button, button.GetComponent<ReplayButton>().Click);
        }
        Add<CompletionStatsDisplay>(Go("Stats", p), d =>
        {
            d.gemNotCaptured = blank; d.gemPreviouslyCaptured = blank; d.gemCaptured = blank; d.gemSuper = blank;
            // These three sprite fields share one Blank() sprite, separate from the shared blank.
            d.bestTimeSprite = d.bestRealtimeSprite = d.bestJumpsSprite = Blank();
            d.worldSprites = new[] { blank, blank, blank };
            d.titleText = Txt("Title", p); d.worldImage = Img("World", p);
            d.timeText = Txt("Time", p); d.timeImage = Img("TimeImage", p); d.realTimeText = Txt("Realtime", p); d.realtimeImage = Img("RealtimeImage", p);
            d.jumpText = Txt("Jumps", p); d.jumpImage = Img("JumpImage", p);
            d.gemImages = new[] { 0, 1, 2 }.Select(i => Img("Gem" + i, p)).ToArray();
            d.challangeImages = new[] { Img("Challenge", p) };
            d.nextLevelButton = nextButton; d.pauseAnimation = panel;
        });
        root.AddComponent<InSceneComplete>();
    });

    static void Comic() => Scene(comic, root =>
    {
        // The comic has its own camera at z = -10, under the root and not under Boot.
        var cam = Go("ComicCamera", root.transform, false);
        cam.transform.position = new Vector3(0, 0, -10);
        var arm = Go("ArmTarget", root.transform, false);
        var foldOut = Go("FoldOut", root.transform, false);
        foldOut.transform.position = new Vector3(0, -3);
        // The page template sits under Prefabs. Book receives it to build its pages.
        var page = Go("Page", _prefabs.transform, false);
        page.AddComponent<SpriteRenderer>();
        var canvas = Canvas("BackCanvas", root.transform);
        var back = Go("Back", canvas);
        back.AddComponent<BackButton>();
        Btn(back, back.GetComponent<BackButton>().Click);
        var book = Add<Book>(Go("Book", root.transform, false), b => b.pagePrefab = page);
        Btn(book.gameObject, book.Click);
        Add<InSceneComic>(root, c =>
        {
            // Both components are created in the setter and stored straight into the comic's
            // fields. The arm's fold-out target is the same FoldOut transform given to the comic.
            c.comicCam = Add<ComicCam>(cam, z => z.cam = cam.AddComponent<Camera>());
            c.robotArmTarget = Add<ArmTarget>(arm, a => a.foldOutTarget = foldOut.transform);
            c.foldOutTarget = foldOut.transform; c.cutsceneStuff = Go("Cutscene", root.transform, false);
            c.zoomInTransform = Go("ZoomIn", root.transform, false).transform; c.timeToLoadGame = 0.5f;
            // The comic gets the Canvas component of BackCanvas, which Canvas added.
            c.book = book; c.backButtonCanvas = canvas.GetComponent<Canvas>();
        });
    });

    static void End() => Scene(end, root =>
    {
        var canvas = Canvas("Canvas", root.transform);
        // The viewport fills the canvas. Credits is a 1000 × 2000 rect inside it.
        var viewport = Stretch(Go("Viewport", canvas));
        var credits = Go("Credits", viewport);
        ((RectTransform)credits.transform).sizeDelta = new Vector2(1000, 2000);
        var thanks = Img("Thanks", credits.transform);
        thanks.gameObject.AddComponent<EndCreditsStickyImage>();
        // InSceneEnd is created first, so the scroller can be handed it.
        var inSceneEnd = Add<InSceneEnd>(root, e => e.mainMenuScene = menu);
        Add<EndCreditsScroller>(root, s =>
        {
            // Credits scroll at 400, or 2000 in fast mode, with a 1 second wait before and after
            // the ghost.
            s.scrollSpeed = 400; s.fastScrollSpeed = 2000; s.waitBeforeGhost = 1; s.waitAfterGhost = 1; s.thanksSpriteGhost = Blank();
            s.endCreditsTransform = (RectTransform)credits.transform; s.viewportTransform = viewport; s.inSceneEnd = inSceneEnd; s.thanksForPlayingImage = thanks;
        });
    });

    // A scene: its root with the SceneBehaviour, filled while inactive and woken at once, as loading does.
    static void Scene(SceneSO sceneSO, Action<GameObject> fill, Action<GameObject> afterWake = null)
    {
        // The root is named after the scene's buildName and stays inactive while fill adds its
        // objects.
        var root = Root(sceneSO.buildName);
        fill(root);
        // SceneBehaviour is added after fill, so GetComponent<InScene> can find whatever InScene
        // the fill added. It finds null when fill added none.
        Add<SceneBehaviour>(root, s => { s.mySceneSO = sceneSO; s.inScene = root.GetComponent<InScene>(); });
        // Activation comes after every field is set, so components wake with their wiring in
        // place.
        root.SetActive(true);
        // Runs only once the scene is active, for steps that need woken components, as in Menu.
        afterWake?.Invoke(root);
    }

    /// <summary>
    /// Each call makes a new 1 × 1 texture and a sprite over it, with a centred pivot.
    /// </summary>
    public static Sprite Blank() => Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));

    /// <summary>
    /// Scene assets carry only a buildName.
    /// </summary>
    static SceneSO So(string buildName) => Add<SceneSO>(ScriptableObject.CreateInstance<SceneSO>(), s => s.buildName = buildName);

    /// <summary>
    /// Each colour asset gets its key and the same three colours.
    /// </summary>
    static WorldColorsSO Colors(string key) => Add<WorldColorsSO>(ScriptableObject.CreateInstance<WorldColorsSO>(), c => { c.key = key; c.worldColors = new[] { Color.white, Color.red, Color.clear }; });

    /// <summary>
    /// Roots start inactive, and their callers activate them once they are filled.
    /// </summary>
    static GameObject Root(string name)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    /// <summary>
    /// SetParent with false keeps local values, so a new child sits at its parent's origin. Adding
    /// RectTransform replaces the Transform, and the (RectTransform) casts in this class rely on
    /// it; for ui = false objects they would throw.
    /// </summary>
    static GameObject Go(string name, Transform parent, bool ui = true)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        if (ui) go.AddComponent<RectTransform>();
        return go;
    }

    static Transform Canvas(string name, Transform parent)
    {
        var go = Go(name, parent);
        var rt = (RectTransform)go.transform;
        // Sized to the screen and centred on it: 1080 × 1920 at (540, 960), once Boot has set the
        // screen.
        rt.sizeDelta = new Vector2(Screen.width, Screen.height);
        rt.position = new Vector3(Screen.width / 2f, Screen.height / 2f);
        go.AddComponent<Canvas>();
        go.AddComponent<CanvasScaler>().referenceResolution = new Vector2(1080, 1920);
        return go.transform;
    }

    /// <summary>
    /// Anchors span the whole parent and the size delta is zero, so the rect fills its parent
    /// exactly.
    /// </summary>
    static RectTransform Stretch(GameObject go)
    {
        var rt = (RectTransform)go.transform;
        rt.anchorMin = Vector2.zero; rt.anchorMax = Vector2.one; rt.sizeDelta = Vector2.zero;
        return rt;
    }

    /// <summary>
    /// Images use the shared blank sprite, while Txt adds a bare Text with no content.
    /// </summary>
    static Image Img(string name, Transform parent) { var image = Go(name, parent).AddComponent<Image>(); image.sprite = blank; return image; }
    static Text Txt(string name, Transform parent) => Go(name, parent).AddComponent<Text>();

    static Button Btn(GameObject go, UnityAction click)
    {
        // Adds the Button on the given object and subscribes the action to onClick.
        var button = go.AddComponent<Button>();
        button.onClick.AddListener(click);
        return button;
    }

    /// <summary>
    /// The component overload: it adds the component, runs the setter and returns the component.
    /// </summary>
    static T Add<T>(GameObject go, Action<T> set) where T : Component { var c = go.AddComponent<T>(); set(c); return c; }
    /// <summary>
    /// The asset overload only runs the setter on an asset the caller already created, and returns
    /// it.
    /// </summary>
    static T Add<T>(T asset, Action<T> set) where T : ScriptableObject { set(asset); return asset; }
}
