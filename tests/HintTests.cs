/*
 * Checks the daily hint allowance kept in PlayerPrefs under LastPlayed, a dd/MM/yyyy date, and
 * HintLeft. It also covers the hint button and confirm panel in scene 2, and the rewarded-video
 * path taken when no hints remain. Each test presets prefs in the Start callback, which runs
 * before the menu loads and reads them.
 */
using System;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HintTests
{
    /// <summary>
    /// Uses the same format the game writes back to LastPlayed, so storing it marks the app as
    /// already played today.
    /// </summary>
    static readonly string Today = DateTime.Now.ToString("dd/MM/yyyy");

    static void NoHintsLeftToday()
    {
        PlayerPrefs.SetString("LastPlayed", Today);
        PlayerPrefs.SetInt("HintLeft", 0);
    }

    [Fact]
    public void EachDayGivesTwoHintsOrSevenWhenPaid()
    {
        // With today's date saved, the stored count of 1 is kept. An older date refills the count
        // to 2 and rewrites the date. Paid set to 1, with no date saved, refills it to 7.
        Play.Start(0, () => { PlayerPrefs.SetString("LastPlayed", Today); PlayerPrefs.SetInt("HintLeft", 1); });
        Assert.Equal(1, LevelPrefs.hintLeft);

        Play.Start(0, () => PlayerPrefs.SetString("LastPlayed", "01/01/2000"));
        Assert.Equal(2, LevelPrefs.hintLeft);
        Assert.Equal(2, PlayerPrefs.GetInt("HintLeft"));
        Assert.Equal(Today, PlayerPrefs.GetString("LastPlayed"));

        Play.Start(0, () => PlayerPrefs.SetInt("Paid", 1));
        Assert.Equal(7, LevelPrefs.hintLeft);
        Assert.Equal(7, PlayerPrefs.GetInt("HintLeft"));
    }

    [Fact]
    public void TheHintButtonShowsAfterThreeSecondsAndAHintSpendsOne()
    {
        Play.Start(2);
        GameObject sure = Play.Find("Canvas/Sure");
        // The Sure button is still hidden at 2.5 s and shown by 3.5 s; its label reports the two
        // hints of a new day.
        Play.Run(2.5f);
        Assert.False(sure.activeSelf);
        Play.Run(1f);
        Assert.True(sure.activeSelf);
        Assert.Equal("Hints left: 2", Play.Get<Text>("Canvas/Sure/areusure").text);
        Play.Press("Canvas/Sure");
        Assert.Equal("HintSureMenu", sure.GetComponent<Animation>().playing);
        // Yes shows the circular hint, hides the button and saves one fewer hint.
        Play.Press("Canvas/Sure/Yes");
        Assert.True(Play.Find("Canvas/HintCircular").activeSelf);
        Assert.False(sure.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("HintLeft"));
    }

    [Fact]
    public void WithNoHintsLeftARewardedVideoGrantsOneAndShowsIt()
    {
        Play.Start(2, NoHintsLeftToday);
        // With HintLeft at 0, the panel offers a video instead. Yes shows the video once, but the
        // hint only appears when the app reports it has resumed, and the count stays at 0.
        Play.Run(3.5f);
        Assert.True(Play.Find("Canvas/Sure/watchadforhint").activeSelf);
        Play.Press("Canvas/Sure/Yes");
        Assert.Equal(1, RewardBasedVideoAd.Instance.shownCount);
        Assert.False(Play.Find("Canvas/HintCircular").activeSelf);
        EngineHost.Broadcast("OnApplicationPause", false);
        Assert.True(Play.Find("Canvas/HintCircular").activeSelf);
        Assert.Equal(0, LevelPrefs.hintLeft);
    }

    [Fact]
    public void WithNoHintsAndNoAdToLoadAMessageShows()
    {
        // noFill makes the ad request find no ad. A native message appears between 1.5 and 2.1 s
        // after Yes, and no hint is shown.
        Play.Start(2, () => { NoHintsLeftToday(); AdRequest.noFill = true; });
        Play.Run(10.5f);
        Play.Press("Canvas/Sure/Yes");
        Play.Run(1.5f);
        Assert.Empty(MobileNativeMessage.shown);
        Play.Run(0.6f);
        Assert.Single(MobileNativeMessage.shown);
        Assert.False(Play.Find("Canvas/HintCircular").activeSelf);
    }
}
