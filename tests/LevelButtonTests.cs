using UnityEngine;
using Xunit;

public class LevelButtonTests
{
    [Fact]
    public void LevelStartAsksForAnInterstitial()
    {
        Scene.Open(Scenes.Level);
        Assert.Contains("ad: chartboostAdsInter", Host.records);
    }

    [Fact]
    public void PauseStopsTimeAfterOneFrameAndResumeLetsItRun()
    {
        var level = Scene.Open(Scenes.Level);
        level.game.TimeHint.SetActive(true);
        level.gui.Pause();
        Assert.False(level.game.HintWindow.activeSelf);
        Assert.False(level.game.TimeHint.activeSelf);
        Assert.True(level.gui.pausWindow.activeSelf);
        // GuiControl.Pause leaves timeScale at 1 until a frame has run, while GameController.Pause
        // below changes it at once; the paused value is 0.0001, not 0.
        Assert.Equal(1, Time.timeScale);
        Host.Frame(0.02f);
        Assert.Equal(0.0001f, Time.timeScale);
        level.gui.Resume();
        Assert.Equal(1, Time.timeScale);
        Assert.False(level.gui.pausWindow.activeSelf);
        level.game.HintWindow.SetActive(true);
        level.game.Pause();
        Assert.False(level.game.HintWindow.activeSelf);
        Assert.Equal(0.0001f, Time.timeScale);
    }

    [Fact]
    public void RestartReloadsTheLevelWithTimeRunning()
    {
        var level = Scene.Open(Scenes.Level);
        level.game.Pause();
        Host.records.Clear();
        level.gui.Restart();
        // LoadLevel sets loadedLevel before the line is recorded, so the expected text names the
        // scene index that was reloaded.
        Assert.Equal(new[] { "ad: unityAdsWithAdmob", "sound: button", "load scene: " + Application.loadedLevel }, Host.records);
        // Host.Leave takes the old objects out of the scene, so they are no longer active in the
        // hierarchy.
        Assert.False(level.game.gameObject.activeInHierarchy);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void MainMenuAndHomeLoadTheMenuAndRateOpensTheStore()
    {
        var level = Scene.Open(Scenes.Level);
        Host.records.Clear();
        level.gui.MainMenu();
        level.gui.HomeButton();
        level.gui.Rate();
        // The records were cleared first, and the checks expect each scene load or the URL as
        // every second line: at 1, 3 and 5.
        Assert.Equal("load scene: Main Menu", Host.records[1]);
        Assert.Equal("load scene: Main Menu", Host.records[3]);
        Assert.StartsWith("open url: https://play.google.com/store/apps/details?id=", Host.records[5]);
    }

    [Fact]
    public void LevelSelectionRecordsTheLevelAndLeaves()
    {
        var level = Scene.Open(Scenes.Level, 2);
        level.game.Pause();
        Host.records.Clear();
        level.gui.lavelSlection();
        // These are the keys LevelManger.LevelCompleted writes when LevelNumber is 2: its stars,
        // and the unlock of level 3.
        Assert.Equal(3, PlayerPrefs.GetInt("LevelStars2"));
        Assert.Equal(1, PlayerPrefs.GetInt("LevelUnlocked3"));
        Assert.Equal(new[] { "load scene: LevelSelection", "ad: unityAdsWithAdmob" }, Host.records);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void HintWindowsCloseOnTheirButtons()
    {
        var level = Scene.Open(Scenes.Level);
        level.game.TimeHint.SetActive(true);
        level.gui.HintWindow_remove();
        level.gui.TimeHintWindow_remove();
        Assert.False(level.game.HintWindow.activeSelf);
        Assert.False(level.game.TimeHint.activeSelf);
    }
}
