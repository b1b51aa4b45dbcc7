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
        var play = FindAll<SceneButton>().Single(b => b.gotoScene == Scenes.levelSelect);
        play.doesSetLevel = true;
        play.levelInfo = new LevelInfo(1, 2);
        play.triggerAudioEvent = "ui_play";
        play.stopMusic = true;
        play.Click();
        UnityHost.Step();
        Assert.True(SceneLoader.instance.isWorking && TransitionCanvas.instance.isWorking);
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
        var pause = FindAll<SceneButton>().Single(b => b.gotoScene == Scenes.settings);
        Press(KeyCode.Escape);
        Wait(1);
        Assert.Equal("Settings", Top);
        Press(KeyCode.JoystickButton7);
        Wait(1);
        Assert.Equal("Level", Top);
        pause.canvasGroupDependent = pause.gameObject.AddComponent<CanvasGroup>();
        pause.canvasGroupDependent.interactable = false;
        Press(KeyCode.Escape);
        Wait(1);
        Assert.Equal("Level", Top);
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
    public void MenuBackBgAndPauseBackButtonsOpenAndCloseScenesInOrder()
    {
        ProgressLoaderSaver.CompleteLevel(new LevelInfo(1, 0), Stats(5, 2), false);
        Boot();
        Find<MenuButton>().Click();
        UnityHost.Step();
        Assert.False(TransitionCanvas.instance.isWorking);
        Wait(1);
        Assert.Equal("LevelSelect", Top);
        Press(KeyCode.Escape);
        Wait(2);
        Assert.Equal("Menu", Top);
        Assert.True(Find<InSceneMenu>().canvas.activeSelf);

        Open(Scenes.level);
        var hud = Find<HideOnZoom>().gameObject;
        Open(Scenes.settings);
        Assert.False(hud.activeSelf);
        Find<BgButton>().Click();
        Wait(1);
        Assert.Equal("Level", Top);
        Assert.True(hud.activeSelf);
        Open(Scenes.settings);
        Press(KeyCode.JoystickButton1);
        Wait(1);
        Assert.Equal("Level", Top);
        Assert.Empty(FindAll<PauseBackButton>());
    }

    [Fact]
    public void LongCoversFillTheLoadingIndicatorAndTheExitCoverShowsTheLevelsEmojis()
    {
        Boot();
        var indicator = Find<LoadingIndicator>();
        TransitionCanvas.instance.ActivateTransition(true, true);
        Wait(3);
        Assert.Equal(1, TransitionCanvas.instance.canvasGroup.alpha);
        Assert.True(indicator.gameObjectToControl.activeSelf);
        Assert.True(indicator.filledImage.fillAmount > 0);
        var emojis = Find<LoadingEmojisController>();
        Assert.True(emojis.canvas.enabled);
        Assert.Equal(Vector3.one, emojis.bubble1Image.transform.localScale);
        Assert.Same(emojis.emojis.sequences[1].emoji, emojis.emoji2Image.sprite);
        TransitionCanvas.instance.ActivateTransition(false);
        Wait(1);
        Assert.False(indicator.gameObjectToControl.activeSelf);
        Assert.False(emojis.canvas.enabled);
    }

    [Fact]
    public void ANewPlayerGoesStraightIntoTheFirstLevel()
    {
        CurrentLevel.SetLevel(new LevelInfo(2, 1));
        Boot();
        FindAll<SceneButton>().Single(b => b.gotoScene == Scenes.levelSelect).Click();
        Wait(3);
        Assert.Equal("Level", Top);
        Assert.Equal(new LevelInfo(1, 0), CurrentLevel.levelInfo);
        Assert.False(Find<InSceneLevelSelect>().canvas.activeSelf);
    }

    [Fact]
    public void SettingsStopTimeWhileOpenAndTheEndReturnsToTheMenu()
    {
        Boot();
        Open(Scenes.level);
        Open(Scenes.settings);
        Assert.Equal(0, Time.timeScale);
        Assert.True(Logged("Audio.State state_damp true"));
        SceneLoader.instance.Back();
        Wait(1);
        Assert.Equal(1, Time.timeScale);

        Open(Scenes.end);
        Assert.True(Logged("Audio.State state_world falling_in_love"));
        Find<InSceneEnd>().HitBottom();
        Wait(2);
        Assert.Equal("Menu", Top);
    }
}
