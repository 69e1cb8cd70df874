/*
 * Checks the ad flow over whole play sessions driven by Play. It covers interstitials after every
 * few finished levels, with a count kept across a restart, and the video ad used when the
 * interstitial gets no fill. It also covers the banner being hidden and shown around the pause
 * menu and the end screen, and how the Paid purchase turns all of it off. The ad classes expose
 * shown counts and created or destroyed banners, which the tests read.
 */
using System.Linq;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class AdTests
{
    static void FinishLevel()
    {
        Play.BallInTarget();
        Play.Run(0.5f);
    }

    [Theory]
    [InlineData(2, 8)]
    [InlineData(22, 7)]
    [InlineData(42, 6)]
    public void AnAdShowsAtTheEndOfEveryFewLevelsCountedAcrossRestarts(int scene, int rate)
    {
        // Worked for scene 2 with rate 8: six loop finishes plus one after Restart leave
        // levelPlayed at 7 with no ad, so the count carried over the Restart. The eighth finish
        // shows the interstitial, resets the count to 0 and loads a new interstitial.
        Play.Start(scene);
        for (int i = 0; i < rate - 2; i++)
        {
            FinishLevel();
            Play.Load(scene);
        }
        Play.Restart(scene);
        FinishLevel();
        Assert.Equal(0, InterstitialAd.shownCount);
        Assert.Equal(rate - 1, LevelPrefs.levelPlayed);
        Play.Load(scene);
        FinishLevel();
        Assert.Equal(1, InterstitialAd.shownCount);
        Assert.Equal(0, LevelPrefs.levelPlayed);
        Assert.True(AdManager.interstitial.IsLoaded());
    }

    [Fact]
    public void AnInterstitialThatDoesNotLoadFallsBackToTheVideoAd()
    {
        // LevelPlayed 7 on scene 2, whose rate is 8 in the first test, makes this finish an ad
        // level. noFill keeps the interstitial from loading, and ready lets the video play
        // instead.
        Play.Start(2, () => { PlayerPrefs.SetInt("LevelPlayed", 7); AdRequest.noFill = true; Advertisement.ready = true; });
        Random.InitState(0);
        FinishLevel();
        Assert.Equal(0, InterstitialAd.shownCount);
        Assert.Single(Advertisement.shown);
        Assert.Contains("Ad_Unity_Skippable", UnityEngine.Analytics.Analytics.events);
    }

    [Fact]
    public void TheBannerIsMadeHiddenAndShownInPauseAndAtTheEnd()
    {
        Play.Start(2);
        BannerView banner = BannerView.created.Single();
        Assert.False(banner.shown);
        Play.Press("Canvas/Pause");
        Play.Frame();
        Assert.True(banner.shown);
        Play.Run(1f);
        Play.Press("Canvas/PauseMenu/Continue");
        Assert.False(banner.shown);
        FinishLevel();
        Assert.True(banner.shown);
    }

    [Fact]
    public void ThePurchaseCallbackSavesPaidAndRemovesTheBannerAndTheButton()
    {
        Play.Start(0);
        BannerView banner = BannerView.created.Single();
        Play.Get<IAP_Buy>("Canvas/Settings/RemoveAds").RemoveAds();
        Assert.Equal(1, PlayerPrefs.GetInt("Paid"));
        Assert.True(banner.destroyed);
        Assert.False(banner.shown);
        Assert.False(Play.Find("Canvas/Settings/RemoveAds").activeSelf);
    }

    [Fact]
    public void APaidPlayerGetsNoBannerNoButtonAndNoAds()
    {
        // With LevelPlayed at 7, the finish on scene 2 would be an ad level for an unpaid player.
        Play.Start(0, () => { PlayerPrefs.SetInt("Paid", 1); PlayerPrefs.SetInt("LevelPlayed", 7); });
        Play.Frame();
        Assert.False(Play.Find("Canvas/Settings/RemoveAds").activeSelf);
        Assert.Empty(BannerView.created);
        Play.Load(2);
        FinishLevel();
        Assert.Equal(0, InterstitialAd.shownCount + Advertisement.shown.Count);
    }

    [Fact]
    public void NothingButThePurchaseMakesAPlayerPaid()
    {
        Play.Start(2, () => PlayerPrefs.SetInt("LevelPlayed", 7));
        FinishLevel();
        Assert.False(LevelPrefs.Paid);
        Assert.False(PlayerPrefs.HasKey("Paid"));
    }
}
