using System;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;
using Xunit;

public class CompletionTests
{
    static byte[] SavedStatus() => Convert.FromBase64String(PlayerPrefs.GetString("LevelStatus"));

    static bool Finished() => Play.Find("Canvas/End").activeSelf;

    [Fact]
    public void BallInTheTargetFinishesTheLevelAndSavesAndPostsIt()
    {
        Play.Start(2);
        Play.Run(1f);
        Play.BallInTarget();
        Play.Run(0.1f);
        Assert.True(Finished());
        Assert.Equal(3, LevelPrefs.starsEarned);
        float time = LevelPrefs.LevelElapsedTime[0];
        Assert.InRange(time, 1f, 1.2f);
        Assert.Equal(time.ToString("0.0") + "s", Play.Get<Text>("Canvas/End/Image/TimeElapsedEnd").text);
        Assert.Equal(new byte[] { 3, 0, 255 }, SavedStatus().Take(3));
        Assert.Equal(time.ToString(), PlayerPrefs.GetString("LevelElapsedTime").Split(',')[0]);
        Assert.Equal(237 + 270 - time, LevelSelectionScript.point, 3);
        Assert.Equal((long)Math.Round(LevelSelectionScript.point * 100), PlayGamesPlatform.Instance.scores.Single().Value);
        Assert.Contains("LevelPassed_Android", Analytics.events);
    }

    [Theory]
    [InlineData(7f, 2)]
    [InlineData(15f, 1)]
    [InlineData(25f, 0)]
    public void EachTimeLimitPassedCostsAStar(float seconds, int stars)
    {
        Play.Start(2);
        Play.Run(seconds);
        Play.BallInTarget();
        Play.Run(0.1f);
        Assert.Equal(stars, LevelPrefs.starsEarned);
        Assert.Equal(stars, SavedStatus()[0]);
    }

    [Fact]
    public void AWorseReplayKeepsTheBestResult()
    {
        Play.Start(2, () => Play.Progress(new byte[] { 3 }, new[] { 4f }));
        Play.Run(7f);
        Play.BallInTarget();
        Play.Run(0.1f);
        Assert.Equal(3, SavedStatus()[0]);
        Assert.Equal(4f, LevelPrefs.LevelElapsedTime[0]);
    }

    [Fact]
    public void ARequiredBlockStillUpWarnsAndBlocksCompletion()
    {
        Play.Start(3);
        Play.Run(0.5f);
        Play.BallInTarget();
        Play.Run(0.1f);
        Assert.False(Finished());
        Assert.All(GameObject.Find("Required").transform.Cast<Transform>(), b => Assert.Equal("BoxLeft", b.GetComponent<Animation>().playing));
    }

    [Fact]
    public void AnotherBallInTheTargetResetsTheShot()
    {
        Play.Start(3);
        Play.Run(0.5f);
        Block[] blocks = GameObject.Find("Required").transform.Cast<Transform>().Select(b => b.GetComponent<Block>()).ToArray();
        foreach (Block block in blocks) block.enabled = false;
        GameObject other = new GameObject("Other", typeof(CircleCollider2D));
        other.tag = "OtherBall";
        Play.BallInTarget(other);
        Assert.False(Finished());
        Assert.All(blocks, b => Assert.True(b.enabled && b.GetComponent<Collider2D>().enabled));
    }

    [Fact]
    public void AMultiTargetLevelFinishesOnceEveryInputIsIn()
    {
        Play.Start(2);
        TargetScript target = GameObject.Find("Target").GetComponent<TargetScript>();
        target.RegisterTarget();
        target.RegisterTarget();
        target.SetInput();
        Play.BallInTarget();
        Play.Run(0.1f);
        Assert.False(Finished());
        target.SetInput();
        Play.Run(0.1f);
        Assert.True(Finished());
    }
}
