using System.Linq;
using I2.Loc;
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class DeviceTests : GameTest
{
    [Fact]
    public void ThePointerFollowsTheMouseAndAPadSwitchesEverythingToPadMode()
    {
        Boot();
        Open(Scenes.level);
        var pointer = Find<Pointer>();
        var hint = Find<ControllerDependentSprite>();
        UnityHost.mousePosition = new Vector2(100, 200);
        UnityHost.keys.Add(KeyCode.Mouse0);
        UnityHost.Step();
        UnityHost.keys.Clear();
        Assert.Equal(new Vector3(100, 200), pointer.pointerImage.transform.position);
        Assert.Same(pointer.pointerPress, pointer.pointerImage.sprite);
        Assert.False(Cursor.visible);
        Assert.Same(hint.mouseSprite, hint.GetComponent<Image>().sprite);

        // A stick axis held over three frames makes the pad the last active controller.
        UnityHost.axes["Joy Y"] = 1;
        UnityHost.Frames(3);
        Assert.Equal(ControllerType.Joystick, ReInput.controllers.GetLastActiveControllerType());
        Assert.Same(hint.controllerSprite, hint.GetComponent<Image>().sprite);
        Assert.False(Find<HideInControllerMode>().canvas.enabled);
        Assert.Equal(new Vector3(-9999, -9999), Find<Stick>().transform.position);
        Assert.True(ShotManager.instance.controllerMode && ShotManager.instance.isShooting);
        UnityHost.keys.Add(KeyCode.JoystickButton0);
        UnityHost.Step();
        UnityHost.keys.Clear();
        UnityHost.axes.Clear();
        // With Joy Y at 1, the pad's shot goes straight up at speed 10.
        Assert.Equal(new Vector2(0, 10), Bubble.instance.rb.velocity);

        var pause = Find<SceneButton>().gameObject;
        var area = pause.AddComponent<SelectedArea>();
        area.area = (RectTransform)Find<HideInControllerMode>().transform;
        EventSystem.current.SetSelectedGameObject(pause);
        // Gives the selector enough frames to glide onto the area.
        UnityHost.Frames(120);
        Assert.True((Find<Selector>().transform.position - area.area.position).magnitude < 1);
        var corners = new Vector3[4];
        area.area.GetWorldCorners(corners);
        // GetWorldCorners fills bottom-left, top-left, top-right, bottom-right, so the pointer
        // must sit at the area's bottom-right corner.
        Assert.True((pointer.pointerImage.transform.position - corners[3]).magnitude < 1);
        // In pad mode a cleared selection is taken back within one frame.
        EventSystem.current.SetSelectedGameObject(null);
        UnityHost.Step();
        Assert.Same(pause, EventSystem.current.currentSelectedGameObject);

        UnityHost.mousePosition = new Vector2(300, 300);
        UnityHost.Step();
        Assert.True(Find<HideInControllerMode>().canvas.enabled);
        Assert.Same(hint.mouseSprite, hint.GetComponent<Image>().sprite);
    }

    [Fact]
    public void ChoosingALanguageSetsItForThisAndTheNextStartAndStatsCardsRedraw()
    {
        // Each of world 1's four levels takes 2 seconds, so the card's redrawn time is 4 × 2 =
        // 8.00.
        for (var i = 0; i < 4; i++) ProgressLoaderSaver.CompleteLevel(new LevelInfo(1, i), Stats(2, 3), false);
        Boot();
        var card = Find<StatsCard>();
        // Cleared so that the assert below proves the language change redraws the card.
        card.timeText.text = "";
        var svenska = FindAll<ChooseLanguageButton>().Single(b => b.text.text == "Svenska");
        Click(svenska);
        Assert.Equal("Svenska", LocalizationManager.CurrentLanguage);
        Assert.Equal("8.00", card.timeText.text);
        // Read by a fresh load of the game, so the language holds on the next start.
        Assert.Equal("Svenska", new FreshStart(DataPath).Get("I2.Loc.LocalizationManager", "CurrentLanguage"));
    }

    [Fact]
    public void PrivacyButtonOpensThePolicyAndItsHiddenGestureTogglesTheOptOut()
    {
        Boot();
        var privacy = Find<PrivacyPolicyButton>();
        privacy.Click();
        Assert.Equal(new[] { "http://studio.example/privacy/" }, UnityHost.openedUrls);
        // With Shift held, the click toggles the opt-out instead of opening the page, and
        // analytics events are dropped.
        UnityHost.keys.Add(KeyCode.LeftShift);
        privacy.Click();
        Assert.Equal(1, PlayerPrefs.GetInt("FacebookOptOut"));
        AnalyticsManager.instance.ScreenEvent("probe");
        Assert.False(Logged("Analytics.ScreenEvent probe"));
        // The second Shift click turns the opt-out back off. It flashes the button red, then fades
        // it out within a second.
        privacy.Click();
        Assert.Equal(Color.red, privacy.GetComponent<Image>().color);
        Wait(1);
        Assert.Equal(0, privacy.GetComponent<Image>().color.a);
        AnalyticsManager.instance.ScreenEvent("probe");
        Assert.True(Logged("Analytics.ScreenEvent probe"));
        // Only the first, plain click opened the page.
        Assert.Single(UnityHost.openedUrls);
    }

    [Fact]
    public void DevToolsShowTheirPanelHideTheUiZoomAndFollowTheBubbleInPlay()
    {
        UnityHost.debugBuild = true;
        Boot();
        // Searches inactive children too, because the dev button's object starts inactive.
        var dev = Find<TransitionCanvas>().transform.parent.GetComponentInChildren<DevButton>(true);
        var open = FindAll<Button>().Single(b => b.name == "DevOpen");
        Assert.False(dev.gameObject.activeSelf || dev.devPanel.activeSelf);
        Click(open);
        Assert.True(dev.devPanel.activeSelf && dev.buttonText.enabled);
        Click(open);
        Assert.False(dev.devPanel.activeSelf);

        PlayCurrentLevel();
        Click(open);
        var hud = Find<HideOnZoom>().GetComponent<CanvasGroup>();
        var hideUi = Find<DevUIToggle>().GetComponent<Toggle>();
        Click(hideUi);
        Assert.Equal(0, hud.alpha);
        Aim(new Vector2(150, 100));
        Release();
        Wait(2.5f);
        // UI hidden by the toggle stays hidden through a shot.
        Assert.Equal(0, hud.alpha);
        Click(hideUi);
        Assert.Equal(1, hud.alpha);

        Find<DevZoomSlider>().GetComponent<Slider>().value = 3;
        Assert.Equal(3, CameraManager.instance.cam.orthographicSize);
        Click(Find<CamFollowSpitButton>());
        Aim(new Vector2(30, 100));
        Release();
        Wait(0.3f);
        Assert.Equal((Vector2)Bubble.instance.transform.position, (Vector2)CameraManager.instance.cam.transform.position);
    }

    [Fact]
    public void SmallUiPiecesFollowFitBounceAndPaint()
    {
        ProgressLoaderSaver.CompleteLevel(new LevelInfo(1, 0), Stats(5, 2), false);
        Boot();
        Assert.Equal("V1.0", Find<AutoVersionNumber>().GetComponent<Text>().text);
        Open(Scenes.levelSelect);
        Assert.Equal(1080, Find<FitToCanvasWidth>().GetComponent<RectTransform>().rect.width);
        Assert.Equal(Vector3.one, Find<WorldImage>().transform.localScale);
        var arrow = (RectTransform)Find<ArrowBouncer>().transform;
        var before = arrow.anchoredPosition;
        Wait(0.15f);
        Assert.NotEqual(before, arrow.anchoredPosition);
        var background = Find<MoveBackground>();
        Assert.Equal(background.targetRectTransform.anchoredPosition.x, background.myRectTransform.anchoredPosition.x);

        UnityHost.SetScreen(1920, 1080);
        Open(Scenes.level);
        var area = Find<WidescreenGameArea>();
        Assert.True(area.borderLeft.enabled && area.borderRight.enabled);
        var marker = Find<StayOnTarget>();
        Assert.Equal(Camera.main.WorldToScreenPoint(NamedTarget.namedTargets["bubble"].transform.position), marker.transform.position);
        var foreground = Find<ForegroundObject>();
        Assert.Contains(foreground.spriteRenderer.sprite, foreground.randomSprites);
        Assert.Equal(Color.red, ColorManager.instance.GetCurrentColor("level"));
        var bunny = Find<BunnyBouncer>().transform;
        var scale = bunny.localScale;
        Wait(0.1f);
        Assert.NotEqual(scale, bunny.localScale);
    }

    [Fact]
    public void AGrabBagHandsOutEveryIndexOnceBeforeAnyRepeats()
    {
        // Three rounds of four grabs each. Every round, once sorted, must be exactly 0..3.
        var bag = new GrabBag(4);
        for (var round = 0; round < 3; round++)
            Assert.Equal(new[] { 0, 1, 2, 3 }, Enumerable.Range(0, 4).Select(_ => bag.Grab()).OrderBy(i => i));
    }
}
