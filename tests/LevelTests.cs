/*
 * Drives the level scene through simulated frames and checks the game controller. It covers setup
 * chosen by the saved level number, the countdown clock and its format, the timed hint panels, the
 * win path with its saved total, and the staged fail path. Each test starts from Scene.Open, which
 * clears Host, writes the level number and total score to PlayerPrefs and runs one 0.02 s frame.
 */
using UnityEngine;
using Xunit;

public class LevelTests
{
    [Fact]
    public void SetupFollowsTheLevelNumber()
    {
        // With level 2 and a saved total of 500, the first train is hidden and the extra train is
        // placed at the second spawn point. The menu score shows the saved total.
        var game = Scene.Open(Scenes.Level, 2, 500).game;
        Assert.False(game._trains[0].activeSelf);
        Assert.Equal(game._trainPos[1].transform.position, game.exteraTrain.transform.position);
        // An hours field appears here because this level's time limit is over an hour (1 h 1 min
        // 40 s).
        Assert.Equal("01:01:40", game.timeText.text);
        Assert.Equal("500", game.scoreMenu.text);
        Assert.False(game.AlignText[0].enabled);
        // The second align text reads "S" at first and shows the full instruction by 2 s, while
        // the hint window is up. The window is gone 5.1 s later.
        Assert.Equal("S", game.AlignText[1].text);
        Program.Play(2);
        Assert.Equal("Stop at both stations, then at the end.", game.AlignText[1].text);
        Assert.True(game.HintWindow.activeSelf);
        Program.Play(5.1f);
        Assert.False(game.HintWindow.activeSelf);
        Assert.False(game.LevelUpCanvas.gameObject.activeSelf);
        Assert.False(game.LevelFailCanvas.gameObject.activeSelf);
        Assert.False(game.explosion.activeSelf);
        Assert.False(game.star1.gameObject.activeSelf);
    }

    [Fact]
    public void ClockCountsDownAndFailsWhenTimeRunsOut()
    {
        var game = Scene.Open(Scenes.Level).game;
        Assert.Equal("05:00", game.timeText.text);
        // Level 1 starts at 300 s. After the opening 0.02 s frame and 0.5 s more, about 299.48 s
        // remain and the clock shows "04:59", so partial seconds are dropped.
        Program.Play(0.5f);
        Assert.Equal("04:59", game.timeText.text);
        // After 301 one-second frames the clock reads "00:00", but the explosion only appears on
        // the next frame.
        for (int i = 0; i < 301; i++)
            Host.Frame(1);
        Assert.Equal("00:00", game.timeText.text);
        Assert.False(game.explosion.activeSelf);
        Host.Frame(1);
        Assert.True(game.explosion.activeSelf);
    }

    [Fact]
    public void ClockFormatsHoursOnlyWhenThereAreAny()
    {
        var game = Scene.Open(Scenes.Level).game;
        // 3725.4 s is 1 h 2 min 5.4 s, and the fraction is dropped. The 42 and 60 cases show that
        // the hours field is left out when it is zero.
        Assert.Equal("01:02:05", game.convertToHHMMSS(3725.4f));
        Assert.Equal("00:42", game.convertToHHMMSS(42));
        Assert.Equal("01:00", game.convertToHHMMSS(60));
    }

    [Fact]
    public void TimeHintShowsAtFiftySecondsForThree()
    {
        var game = Scene.Open(Scenes.Level).game;
        // Counting the opening frame, the hint is hidden at 49.92 s, shown at 50.12 s and hidden
        // again at 53.12 s.
        Program.Play(49.9f);
        Assert.False(game.TimeHint.activeSelf);
        Program.Play(0.2f);
        Assert.True(game.TimeHint.activeSelf);
        Program.Play(3);
        Assert.False(game.TimeHint.activeSelf);
    }

    /// <summary>
    /// Both cases start from 500. The saved totals of 1930 and 1810 differ by exactly the 120 shown
    /// as the penalty, yet the displayed score is 1700 in both.
    /// </summary>
    [Theory]
    [InlineData(false, "0", 1930)]
    [InlineData(true, "- 120", 1810)]
    public void WinShowsTheScoreAndSavesTheTotal(bool stationLeft, string penalty, int saved)
    {
        var level = Scene.Open(Scenes.Level, 1, 500);
        var game = level.game;
        level.train.stationLeft = stationLeft;
        level.train.levelup = true;
        // Setting levelup hides the pause button and plays the level-up sound on the next frame,
        // but the canvas waits until between 4.92 s and 5.12 s.
        Host.Frame(0.02f);
        Assert.False(game.pause_Btn.gameObject.activeSelf);
        Assert.Contains("sound: level up", Host.records);
        Program.Play(4.9f);
        Assert.False(game.LevelUpCanvas.gameObject.activeSelf);
        Program.Play(0.2f);
        Assert.True(game.LevelUpCanvas.gameObject.activeSelf);
        Program.Play(1.5f);
        Assert.Equal("1700", game.lavelUpScore.text);
        Assert.Equal(saved, PlayerPrefs.GetInt("TotalScore"));
        Assert.Equal(penalty, game.LimitBroken.text);
        Assert.Equal(penalty, game.stationLeft.text);
    }

    [Fact]
    public void FailShowsExplosionThenHidesControlsThenShowsTheFailCanvas()
    {
        var level = Scene.Open(Scenes.Level, 1, 500);
        var game = level.game;
        level.train.turn.gameObject.SetActive(true);
        game.LevelFail(true);
        // The fail is staged: the explosion appears by 1.1 s, the controls are hidden and the fail
        // sound plays by 2.1 s, and the canvas with the unchanged total appears by 3.1 s.
        Program.Play(1.1f);
        Assert.True(game.explosion.activeSelf);
        Assert.True(game.pause_Btn.gameObject.activeSelf);
        Program.Play(1);
        Assert.False(game.pause_Btn.gameObject.activeSelf);
        Assert.False(level.train.acc_baseImg.gameObject.activeSelf);
        Assert.False(level.train.brak_baseImg.gameObject.activeSelf);
        Assert.False(level.train.turn.gameObject.activeSelf);
        Assert.Contains("sound: level fail", Host.records);
        Assert.False(game.LevelFailCanvas.gameObject.activeSelf);
        Program.Play(1);
        Assert.True(game.LevelFailCanvas.gameObject.activeSelf);
        Assert.Equal("500", game.levelFailScore.text);
    }
}
