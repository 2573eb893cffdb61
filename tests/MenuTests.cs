/*
 * Checks that the main menu restores the time scale and reveals its buttons one after another. It
 * also checks that each button press becomes the expected recorded ad request, sound, scene load,
 * URL or quit. Since the tests read Host.records, they depend on the order and number of records
 * each action logs.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// This is the recorded URL prefix for the app's own store page, used by both the rate button
    /// and the rate prompt.
    /// </summary>
    const string StorePage = "open url: https://play.google.com/store/apps/details?id=";

    [Fact]
    public void MenuOpensWithTimeRunningAndButtonsAppearingOneByOne()
    {
        // The time scale is set almost to zero before the menu is built, so reading 1 afterwards
        // shows that opening the menu resets it.
        var menu = Scene.Open(() => { Time.timeScale = 0.0001f; return Scenes.MainMenu(); });
        Assert.Equal(1, Time.timeScale);
        Assert.False(menu.ExitWind.activeSelf);
        Assert.True(menu.vol.gameObject.activeSelf);
        Assert.False(menu.rate.gameObject.activeSelf);
        // The buttons appear 0.5 s apart: volume at once, then rate, more and exit.
        Program.Play(0.5f);
        Assert.True(menu.rate.gameObject.activeSelf);
        Assert.False(menu.mor.gameObject.activeSelf);
        Program.Play(0.5f);
        Assert.True(menu.mor.gameObject.activeSelf);
        Assert.False(menu.exit.gameObject.activeSelf);
        Program.Play(0.5f);
        Assert.True(menu.exit.gameObject.activeSelf);
    }

    [Fact]
    public void PlayAsksForTheAdAndLoadsLevelSelection()
    {
        Scene.Open(Scenes.MainMenu).PlayLevel();
        Assert.Equal(new[] { "ad: appLovinAd", "sound: touch", "load scene: LevelSelection" }, Host.records);
    }

    [Fact]
    public void RateAndMoreOpenTheirStorePages()
    {
        var menu = Scene.Open(Scenes.MainMenu);
        menu.Rate();
        menu.More();
        // The URLs are read at indexes 1 and 3, so these checks rely on how many records each
        // action logs before its URL.
        Assert.StartsWith(StorePage, Host.records[1]);
        Assert.StartsWith("open url: https://play.google.com/store/apps/developer?id=", Host.records[3]);
    }

    [Fact]
    public void EscapeShowsTheRatePromptThenTheExitDialog()
    {
        var menu = Scene.Open(Scenes.MainMenu);
        // Holding Escape for one frame opens the rate prompt, and declining it leads on to the
        // exit dialog.
        Host.heldKeys.Add(KeyCode.Escape);
        Host.Frame(0.02f);
        Assert.True(menu.RateWind.activeSelf);
        menu.RateLater();
        Assert.False(menu.RateWind.activeSelf);
        Assert.True(menu.ExitWind.activeSelf);
        menu.ExitLater();
        Assert.False(menu.ExitWind.activeSelf);
        menu.RateNow();
        Assert.StartsWith(StorePage, Host.records[^1]);
        menu.ExitNow();
        Assert.Equal("quit", Host.records.Last());
    }

    [Fact]
    public void VolumeButtonMutesThenRestores()
    {
        var menu = Scene.Open(Scenes.MainMenu);
        var image = menu.VolumeButton.GetComponent<Image>();
        menu.Volume_Button();
        Assert.Equal(0, AudioListener.volume);
        Assert.Same(menu.VolumeOff, image.sprite);
        menu.Volume_Button();
        Assert.Equal(1, AudioListener.volume);
        Assert.Same(menu.VolumeOnB, image.sprite);
    }
}
