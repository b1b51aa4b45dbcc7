/*
 * Checks the main menu: a wheel of three tiles whose centred tile's page is active, a settings
 * page that saves volumes, mutes and the invert choice and sends volumes to audio, and a stats
 * page with its lock, one card per completed world and a scroll that settles on a card. Sound and
 * analytics calls are checked through the log lines they leave.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    static ScrollWheelTile Tile(string title) => FindAll<ScrollWheelTile>().Single(t => t.titleText.text == title);

    [Fact]
    public void TheWheelHasATilePerEntryAndTheCentredPageIsActive()
    {
        Boot();
        Assert.Equal(3, FindAll<ScrollWheelTile>().Length);
        Assert.Same(Tile("Play"), ScrollWheelTile.current);
        var settingsPage = Find<SettingsEchelon>();
        var statsPage = Find<StatsEchelon>();
        // At the start Play is centred and neither page is active; the settings panel waits at y
        // -1500.
        Assert.False(settingsPage.isActive || statsPage.isActive);
        Assert.Equal(-1500, settingsPage.panelTransform.anchoredPosition.y, 0);

        // Clicking the Settings tile centres it, slides its panel to about 0 and logs its sound
        // and screen.
        Tile("Settings").Click();
        Wait(1);
        Assert.True(settingsPage.isActive);
        Assert.Same(Tile("Settings"), ScrollWheelTile.current);
        Assert.InRange(settingsPage.panelTransform.anchoredPosition.y, -2, 0);
        Assert.True(Logged("Audio.Event ui_select_options") && Logged("Analytics.ScreenEvent settings"));

        // Five steps of -100 swipe the wheel back to Play.
        Drag(Find<SwipeMenus>(), new Vector2(800, 900), new Vector2(-100, 0));
        Wait(1);
        Assert.Same(Tile("Play"), ScrollWheelTile.current);
        // The swiper with direction -1 opens the stats page and closes settings.
        var next = FindAll<SelectableSwiper>().Single(s => s.direction == -1);
        next.Select();
        Wait(1);
        Assert.True(statsPage.isActive);
        Assert.False(settingsPage.isActive);
        Assert.Equal(Vector2.zero, statsPage.individualArea.anchorMin);
        Assert.True(Logged("Audio.Event ui_select_progress") && Logged("Analytics.ScreenEvent stats"));
        // Once the selection is cleared, a further Select centres the Stats tile.
        EventSystemSelect(null);
        next.Select();
        Wait(1);
        Assert.Same(Tile("Stats"), ScrollWheelTile.current);
    }

    static void EventSystemSelect(GameObject go) => UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(go);

    [Fact]
    public void SlidersAndMuteButtonsAreSavedAndSentToAudioFromTheStartAndInvertReachesPlay()
    {
        // Volumes set before Boot are sent to audio at the start.
        PlayerPrefs.SetFloat("music", 70);
        PlayerPrefs.SetFloat("effects", 0);
        Boot();
        Assert.True(Logged("Audio.Rtpc rtpc_options_vol_music 70") && Logged("Audio.Rtpc rtpc_options_vol_sfx 0"));
        var panel = Find<SettingsPanel>();
        Assert.Equal(70, panel.musicSlider.value);
        // Unmuting effects from 0 sends 80.
        Click(panel.effectsButton);
        Assert.True(Logged("Audio.Rtpc rtpc_options_vol_sfx 80"));
        // Moving the slider saves and sends the value; the music button mutes to 0 and saves 0,
        // and a second click restores 60.
        panel.musicSlider.value = 60;
        Assert.Equal(60, PlayerPrefs.GetFloat("music"));
        Assert.True(Logged("Audio.Rtpc rtpc_options_vol_music 60"));
        Click(panel.musicButton);
        Assert.Equal((0f, 0f), (panel.musicSlider.value, PlayerPrefs.GetFloat("music")));
        Click(panel.musicButton);
        Assert.Equal(60, panel.musicSlider.value);
        Click(panel.effectsButton);
        Assert.Equal(0, PlayerPrefs.GetFloat("effects", 100));

        // The invert choice is saved as 1 and read by the shot manager once a level opens.
        Click(panel.invertToggle);
        Assert.Equal(1, PlayerPrefs.GetInt("invert"));
        Open(Scenes.level);
        Assert.Equal(1, ShotManager.instance.invert);
    }

    [Fact]
    public void StatsShowTheLockUntilAWorldIsCompletedThenACardPerWorld()
    {
        Boot();
        // With no world completed there are no cards; the lock shows and shakes on a click, and
        // the progress bar is empty.
        Assert.Empty(FindAll<StatsCard>());
        var lockCard = Find<StatsLock>();
        Assert.True(lockCard.gameObject.activeSelf);
        Click(lockCard);
        UnityHost.Frames(5);
        Assert.NotEqual(1f, lockCard.lockImageTransform.localRotation.w);
        Assert.Equal(0, Find<StatsProgress>().statsImage.fillAmount);

        // Four levels with two gems, time 2 and 3 jumps give 4×2 gems of 96, 0 of 16 challenges,
        // time 4×2 and jumps 4×3.
        for (var i = 0; i < 4; i++) ProgressLoaderSaver.CompleteLevel(new LevelInfo(1, i), Stats(2, 3, true, true, false), false);
        // The menu is left and returned to, after which the card is there and the lock is hidden.
        Open(Scenes.levelSelect);
        SceneLoader.instance.Back(false);
        Wait(1);
        var card = Find<StatsCard>();
        Assert.Equal(("8/96", "0/16", "8.00", "12"), (card.gemsText.text, card.challengeText.text, card.timeText.text, card.jumpText.text));
        Assert.False(lockCard.gameObject.activeSelf);
        Click(card);
        UnityHost.Frames(3);
        Assert.NotEqual(Vector3.one, card.organImage.transform.localScale);
        Assert.True(Logged("Audio.Event ui_var_interact"));
    }

    [Fact]
    public void StatsScrollMovesTheCardsVerticallyAndSettlesOnACard()
    {
        for (var w = 1; w <= 2; w++)
            for (var i = 0; i < BlueprintHolder.levelCount[w]; i++) ProgressLoaderSaver.CompleteLevel(new LevelInfo(w, i), Stats(2, 3), false);
        Boot();
        Assert.Equal(2, FindAll<StatsCard>().Length);
        Assert.True(Find<StatsProgress>().statsImage.fillAmount > 0);
        var scroll = Find<StatsScroll>();
        // Five steps of -50 move the content to -250 while dragging; it then settles at -600.
        Drag(scroll, new Vector2(540, 900), new Vector2(0, -50));
        Assert.Equal(-250, scroll.content.anchoredPosition.y, 0);
        Wait(1);
        Assert.InRange(scroll.content.anchoredPosition.y, -601, -599);
        Drag(scroll, new Vector2(540, 900), new Vector2(0, -50));
        Wait(0.1f);
        // A new touch and press during the settling motion still leaves it within 1 of a multiple
        // of 600.
        scroll.OnInitializePotentialDrag(Pointer(new Vector2(540, 900)));
        Press(KeyCode.Mouse0);
        Wait(1);
        var y = scroll.content.anchoredPosition.y;
        Assert.InRange(y - Mathf.Round(y / 600) * 600, -1, 1);
    }
}
