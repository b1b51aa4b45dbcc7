/*
 * Scene-flow tests that boot the game and check which scene is on top as splash, menu, level
 * select, level and settings open and close through buttons, keys, pad buttons and application
 * pause. They share the SceneLoader and TransitionCanvas singletons, whose isWorking flags are
 * checked during loads, and the SceneBehaviour.sceneBehaviours map of loaded scenes; audio is
 * checked through UnityHost.log lines.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SceneTests : GameTest
{
    [Fact]
    public void TheGameBootsIntoTheSplashAndTheMenuReplacesIt()
    {
        Scenes.Boot();
        Wait(1);
        // The splash is on top after one second and the menu after three, by which point the
        // splash is unloaded and the cover fully transparent.
        Assert.Equal("Splash", Top);
        Wait(2);
        Assert.Equal("Menu", Top);
        Assert.Empty(FindAll<InSceneSplash>());
        Assert.False(SceneBehaviour.sceneBehaviours["Splash"].isLoaded);
        Assert.Equal(0, TransitionCanvas.instance.canvasGroup.alpha);
        Assert.True(Find<InSceneMenu>().pcReminder.gameObject.activeSelf);
        Assert.True(Logged("Audio.State state_world ymers_garden"));
    }

    [Fact]
    public void SceneButtonSetsTheLevelAndOpensItsSceneUnderCoverIgnoringClicksMeanwhile()
    {
        ProgressLoaderSaver.CompleteLevel(new LevelInfo(1, 0), Stats(5, 2), false);
        Boot();
        // The levels button is reconfigured so the test can check level setting, the ui_play sound
        // and music stopping together.
        var play = LevelsButton;
        play.doesSetLevel = true;
        play.levelInfo = new LevelInfo(1, 2);
        play.triggerAudioEvent = "ui_play";
        play.stopMusic = true;
        play.Click();
        UnityHost.Step();
        Assert.True(SceneLoader.instance.isWorking && TransitionCanvas.instance.isWorking);
        // Clicks made while the loader and cover are working are ignored: ui_play is logged
        // exactly once and LevelSelect still opens.
        play.Click();
        FindAll<BackButton>().ToList().ForEach(b => b.Click());
        Wait(2);
        Assert.Equal("LevelSelect", Top);
        Assert.Equal(new LevelInfo(1, 2), CurrentLevel.levelInfo);
        Assert.Equal(1, UnityHost.log.Count(l => l == "Audio.Event ui_play"));
        Assert.True(Logged("Audio.SetMusic False"));
        Assert.False(SceneLoader.instance.isWorking);
        Assert.Equal(0, TransitionCanvas.instance.canvasGroup.alpha);
        Assert.False(Find<InSceneMenu>().canvas.activeSelf);
    }

    [Fact]
    public void SceneButtonTriggersOnEscapePadButtonAndPauseOnlyWhereAllowed()
    {
        Boot();
        Open(Scenes.level);
        // The pause button is the scene button leading to settings.
        var pause = FindAll<SceneButton>().Single(b => b.gotoScene == Scenes.settings);
        // Escape opens settings and pad button 7 closes it again.
        Press(KeyCode.Escape);
        Wait(1);
        Assert.Equal("Settings", Top);
        Press(KeyCode.JoystickButton7);
        Wait(1);
        Assert.Equal("Level", Top);
        // A non-interactable dependent canvas group makes Escape do nothing.
        pause.canvasGroupDependent = pause.gameObject.AddComponent<CanvasGroup>();
        pause.canvasGroupDependent.interactable = false;
        Press(KeyCode.Escape);
        Wait(1);
        Assert.Equal("Level", Top);
        // With triggerOnPause, an application pause opens settings; clicking pause again does not
        // load a second copy.
        pause.triggerOnPause = true;
        UnityHost.SendAll(pause.gameObject, "OnApplicationPause", true);
        Wait(1);
        Assert.Equal("Settings", Top);
        pause.Click();
        Wait(1);
        Assert.Equal("Settings", Top);
        Assert.Single(FindAll<InSceneSettings>());
    }

    [Fact]
    public void MenuAndBackButtonsOpenAndCloseScenesAndAnOpenSceneIsNeverLoadedTwice()
    {
        ProgressLoaderSaver.CompleteLevel(new LevelInfo(1, 0), Stats(5, 2), false);
        Boot();
        // A menu button opens its scene without the transition cover; Escape returns to the menu
        // with its canvas active again.
        Click(Find<MenuButton>());
        Assert.False(TransitionCanvas.instance.isWorking);
        Wait(1);
        Assert.Equal("LevelSelect", Top);
        Press(KeyCode.Escape);
        Wait(2);
        Assert.Equal("Menu", Top);
        Assert.True(Find<InSceneMenu>().canvas.activeSelf);

        // Two buttons clicked together still load only one level select, and its back button
        // unloads it.
        Click(LevelsButton);
        Click(Find<MenuButton>());
        Wait(2);
        Assert.Single(FindAll<InSceneLevelSelect>());
        Click(Find<InSceneLevelSelect>().GetComponentInChildren<BackButton>());
        Wait(2);
        Assert.Equal("Menu", Top);
        Assert.Empty(FindAll<InSceneLevelSelect>());
    }

    [Fact]
    public void RepeatedBacksCloseOnlyThePauseAndTheHudShowsAgain()
    {
        ProgressLoaderSaver.CompleteLevel(new LevelInfo(1, 0), Stats(5, 2), false);
        Boot();
        PlayCurrentLevel();
        var hud = Find<HideOnZoom>().GetComponent<CanvasGroup>();
        var pause = FindAll<SceneButton>().Single(b => b.gotoScene == Scenes.settings);
        Click(pause);
        Wait(1);
        Assert.Equal("Settings", Top);
        Assert.False(pause.gameObject.activeSelf);
        // Two background clicks 0.1 seconds apart close only settings, bringing back the pause
        // button and the HUD.
        Click(Find<BgButton>());
        Wait(0.1f);
        Click(Find<BgButton>());
        Wait(1.5f);
        Assert.Equal("Level", Top);
        Assert.True(pause.gameObject.activeSelf);
        Assert.Equal(1, hud.alpha);

        Press(KeyCode.Escape);
        Wait(1);
        Assert.Equal("Settings", Top);
        // Four quick Escapes close just settings; Level, LevelSelect and Menu stay loaded, sorted
        // by name for the comparison.
        for (var i = 0; i < 4; i++)
        {
            Press(KeyCode.Escape);
            Wait(0.05f);
        }
        Wait(2);
        Assert.Equal("Level", Top);
        Assert.Equal(new[] { "Level", "LevelSelect", "Menu" }, SceneBehaviour.sceneBehaviours.Values.Where(b => b.isLoaded).Select(b => b.mySceneSO.buildName).OrderBy(n => n));
        // Pad buttons 7 and 1 open and close settings again, leaving no PauseBackButton.
        Press(KeyCode.JoystickButton7);
        Wait(1);
        Press(KeyCode.JoystickButton1);
        Wait(1);
        Assert.Equal("Level", Top);
        Assert.Empty(FindAll<PauseBackButton>());
    }

    [Fact]
    public void LongCoversFillTheLoadingIndicator()
    {
        Boot();
        var indicator = Find<LoadingIndicator>();
        // Held for three seconds, the cover reaches alpha 1 and the indicator shows some fill;
        // lowering the cover hides it.
        TransitionCanvas.instance.ActivateTransition(true, true);
        Wait(3);
        Assert.Equal(1, TransitionCanvas.instance.canvasGroup.alpha);
        Assert.True(indicator.gameObjectToControl.activeSelf);
        Assert.True(indicator.filledImage.fillAmount > 0);
        TransitionCanvas.instance.ActivateTransition(false);
        Wait(1);
        Assert.False(indicator.gameObjectToControl.activeSelf);
    }

    [Fact]
    public void ANewPlayerGoesStraightIntoTheFirstLevel()
    {
        // With no completed level saved, the levels button skips level select and starts level (1,
        // 0) even though (2, 1) was set.
        CurrentLevel.SetLevel(new LevelInfo(2, 1));
        Boot();
        Click(LevelsButton);
        Wait(3);
        Assert.Equal("Level", Top);
        Assert.Equal(new LevelInfo(1, 0), CurrentLevel.levelInfo);
        Assert.False(Find<InSceneLevelSelect>().canvas.activeSelf);
    }

    [Fact]
    public void SettingsStopTimeWhileOpen()
    {
        Boot();
        Open(Scenes.level);
        // Settings over the level stops time and logs the damp state; Back restores a time scale
        // of 1.
        Open(Scenes.settings);
        Assert.Equal(0, Time.timeScale);
        Assert.True(Logged("Audio.State state_damp true"));
        SceneLoader.instance.Back();
        Wait(1);
        Assert.Equal(1, Time.timeScale);
    }
}
