/*
 * Drives the title scene (0) and a level scene (2) through the Play harness to check Google Play
 * Games sign-in and the leaderboard, achievement, rating and link buttons. Tests seed PlayerPrefs
 * in the Play.Start callback, press buttons by hierarchy path, and read what the PlayGamesPlatform
 * and talralixad instances recorded. Sign-in state is the static SocialFeatures.loginSuccessful,
 * which tests overwrite to choose a branch.
 */
using GooglePlayGames;
using UnityEngine;
using Xunit;

public class SocialTests
{
    [Fact]
    public void SignInAtStartThenTheScoreButtonsShowOrAskForSignIn()
    {
        // Sign-in does not finish during Start; it has succeeded after half a second of run time.
        Play.Start(0);
        Assert.False(SocialFeatures.loginSuccessful);
        Play.Run(0.5f);
        Assert.True(SocialFeatures.loginSuccessful);
        PlayGamesPlatform games = PlayGamesPlatform.Instance;
        Play.Press("Canvas/GameCenter/Leaderboard");
        Play.Press("Canvas/GameCenter/Achievements");
        Assert.Equal(new[] { "LEADERBOARD_ID_PLACEHOLDER" }, games.leaderboardsShown);
        Assert.Equal(1, games.achievementsShown);

        // Clearing both flags makes the next leaderboard press authenticate first; the list still
        // holds one entry, so that press does not show the leaderboard again.
        SocialFeatures.loginSuccessful = false;
        games.authenticated = false;
        Play.Press("Canvas/GameCenter/Leaderboard");
        Assert.True(games.authenticated);
        Assert.Single(games.leaderboardsShown);
    }

    [Fact]
    public void GameCenterButtonsExpandAndFold()
    {
        Play.Start(0);
        Animation menu = Play.Get<Animation>("Canvas/GameCenter");
        Play.Press("Canvas/GameCenter/Expand");
        Assert.Equal("GameCenterExpandHor", menu.playing);
        Play.Press("Canvas/GameCenter/Expand");
        Assert.Equal("GameCenterHideHor", menu.playing);
        // One frame after the hide clip starts, the menu is back on its idle "GameCenter" clip.
        Play.Frame();
        Assert.Equal("GameCenter", menu.playing);

        // Sign-in must finish before the level loads; finishing the level then opens the end
        // screen, whose menu lives under Canvas/End/Image.
        Play.Run(0.5f);
        Play.Load(2);
        Play.BallInTarget();
        Play.Run(0.1f);
        Play.Press("Canvas/End/Image/GameCenter/Expand");
        Assert.Equal("GameCenterExpand", Play.Get<Animation>("Canvas/End/Image/GameCenter").playing);
        Play.Press("Canvas/End/Image/GameCenter/Leaderboard");
        Assert.Equal(new[] { "LEADERBOARD_ID_PLACEHOLDER" }, PlayGamesPlatform.Instance.leaderboardsShown);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void AchievementsArePostedOnCompletionOnlyWhenSignedIn(bool signedIn)
    {
        Play.Start(2, () => PlayerPrefs.SetInt("FingerType", 0));
        // Overwritten after start, so the completion handler posts according to this value.
        SocialFeatures.loginSuccessful = signedIn;
        Play.BallInTarget();
        Play.Run(0.1f);
        Assert.Equal(signedIn, PlayGamesPlatform.Instance.achievements.Contains("ACHIEVEMENT_ID_01"));
    }

    [Fact]
    public void RateAndLinksShowThePartnerAdAndLaterPutsTheStarsInTheEndScreen()
    {
        Play.Start(0);
        Play.Press("Canvas/Settings/Link");
        Play.Load(2);
        Play.BallInTarget();
        Play.Run(0.1f);
        Play.Press("Canvas/End/Rate/RateButton");
        Play.Press("Canvas/End/Image/Link");
        // The settings link, the rate button and the end-screen link each show the ad once: 1 + 1
        // + 1 = 3.
        Assert.Equal(3, talralixad.shown);
        Play.Press("Canvas/End/Rate/Later");
        Assert.False(Play.Find("Canvas/End/Rate").activeSelf);
        // Choosing Later hides the prompt and moves Stars under End.
        Assert.Equal("End", GameObject.Find("Stars").transform.parent.name);
        Play.Press("Canvas/End/Image/Menu");
        // Returning to the menu is not immediate, so the test waits for the scene to change before
        // checking it is 0.
        Play.Until(() => Play.Scene != 2);
        Assert.Equal(0, Play.Scene);
    }

    [Fact]
    public void ASavedRatingHidesThePromptWhenTheEndScreenShows()
    {
        // A saved Rate of 1 gives the same end-screen layout as pressing Later.
        Play.Start(2, () => PlayerPrefs.SetInt("Rate", 1));
        Play.BallInTarget();
        Play.Run(0.1f);
        Assert.False(Play.Find("Canvas/End/Rate").activeSelf);
        Assert.Equal("End", GameObject.Find("Stars").transform.parent.name);
    }
}
