/*
 * Plays levels through Play and checks what finishing one produces. That covers the end panel,
 * stars by elapsed time, the saved LevelStatus bytes and comma-separated LevelElapsedTime, the
 * point total, the leaderboard score posted to PlayGamesPlatform and the analytics event. Other
 * tests cover keeping the best result, reading saved times under a comma decimal culture, and
 * cases where a ball in the target must not finish the level.
 */
using System;
using System.Globalization;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;
using Xunit;

public class CompletionTests
{
    /// <summary>
    /// LevelStatus is stored as Base64 text; once decoded, byte 0 is the star count the tests check
    /// for the level in scene 2.
    /// </summary>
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
        // The end screen shows the time with one decimal and an s, while the saved string lists
        // times separated by commas, this level's first.
        Assert.Equal(time.ToString("0.0") + "s", Play.Get<Text>("Canvas/End/Image/TimeElapsedEnd").text);
        Assert.Equal(new byte[] { 3, 0, 255 }, SavedStatus().Take(3));
        Assert.Equal(time.ToString(), PlayerPrefs.GetString("LevelElapsedTime").Split(',')[0]);
        Assert.Equal(237 + 270 - time, LevelSelectionScript.point, 3);
        // The leaderboard gets the point total in hundredths, rounded: point × 100.
        Assert.Equal((long)Math.Round(LevelSelectionScript.point * 100), PlayGamesPlatform.Instance.scores.Single().Value);
        Assert.Contains("LevelPassed_Android", Analytics.events);
    }

    [Theory]
    [InlineData(7f, 2)]
    [InlineData(15f, 1)]
    [InlineData(25f, 0)]
    public void EachTimeLimitPassedCostsAStar(float seconds, int stars)
    {
        // Finishing after 7, 15 or 25 s gives 2, 1 or 0 stars, one fewer for each limit passed.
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
        // The saved best is 3 stars in 4 s. The 7 s replay would earn 2 stars, so both stored
        // values stay.
        Play.Start(2, () => Play.Progress(new byte[] { 3 }, new[] { 4f }));
        Play.Run(7f);
        Play.BallInTarget();
        Play.Run(0.1f);
        Assert.Equal(3, SavedStatus()[0]);
        Assert.Equal(4f, LevelPrefs.LevelElapsedTime[0]);
    }

    [Fact]
    public void AFasterReplayPostsTheNewTotalInHundredths()
    {
        // Three levels are preset at 3 stars each, and pressing the first icon loads scene 2. The
        // replay of about 1.1 s beats the saved 20 s, and the total 1226.70 is posted as 122670.
        Play.Start(1, () => Play.Progress(new byte[] { 3, 3, 3 }, new[] { 20f, 143.3f, 150f }));
        Assert.True(LevelSelectionScript.levelIcons[0].GetComponent<Button>().Press());
        Play.Until(() => Play.Scene == 2);
        Play.Run(1f);
        Play.BallInTarget();
        Play.Run(0.1f);
        Assert.Equal("1226.70", Play.Get<Text>("Canvas/End/Image/TotalPointText").text);
        Assert.Equal(122670, PlayGamesPlatform.Instance.scores.Single().Value);
    }

    [Fact]
    public void MoreStarsInASlowerReplayAddTheirStarPoints()
    {
        // The saved result is 1 star in 6 s. The 7 s replay earns 2 stars, and the total rises by
        // exactly 90 though the time is slower.
        Play.Start(1, () => Play.Progress(new byte[] { 1 }, new[] { 6f }));
        float before = LevelSelectionScript.point;
        Assert.True(LevelSelectionScript.levelIcons[0].GetComponent<Button>().Press());
        Play.Until(() => Play.Scene == 2);
        Play.Run(7f);
        Play.BallInTarget();
        Play.Run(0.1f);
        Assert.Equal(2, SavedStatus()[0]);
        Assert.Equal(before + 90, LevelSelectionScript.point, 3);
    }

    [Fact]
    public void ABestTimeSavedWhereTheDecimalMarkIsACommaReadsBackAfterARestart()
    {
        // The current culture is swapped for one whose decimal mark is a comma, and finally puts
        // the old one back since later tests share it.
        CultureInfo culture = CultureInfo.CurrentCulture, comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
        comma.NumberFormat.NumberDecimalSeparator = ",";
        CultureInfo.CurrentCulture = comma;
        try
        {
            Play.Start(2);
            Play.Run(1f);
            Play.BallInTarget();
            Play.Run(0.1f);
            float time = LevelPrefs.LevelElapsedTime[0];
            Play.Restart(0);
            // After Restart the saved time reads back unchanged, and the second entry reads
            // 1000000.
            Assert.Equal(new[] { time, 1000000f }, LevelPrefs.LevelElapsedTime.Take(2));
        }
        finally { CultureInfo.CurrentCulture = culture; }
    }

    [Fact]
    public void ARequiredBlockStillUpWarnsBlocksCompletionAndPutsTheFreeBallBack()
    {
        Play.Start(0);
        // Scene 3 is rebuilt with an extra Free Ball and the target's resetBall set, so the Free
        // Ball can be the one sent into the target.
        EngineHost.Scenes[3] = () =>
        {
            Scenes.BuildLevel(3);
            new GameObject("Free Ball", typeof(Rigidbody2D), typeof(BallCollisionSound));
            GameObject.Find("Target").GetComponent<TargetScript>().Set("resetBall", true);
        };
        Play.Load(3);
        GameObject free = GameObject.Find("Free Ball");
        free.transform.position = new Vector3(1f, 1f);
        free.GetComponent<Rigidbody2D>().velocity = Vector2.one;
        Play.Run(0.5f);
        Play.BallInTarget(free);
        Play.Run(0.1f);
        // With the required blocks never hit, the level stays open, every required block plays
        // BoxLeft, and the Free Ball is put back at the origin at rest.
        Assert.False(Finished());
        Assert.All(GameObject.Find("Required").transform.Cast<Transform>(), b => Assert.Equal("BoxLeft", b.GetComponent<Animation>().playing));
        Assert.Equal(Vector3.zero, free.transform.position);
        Assert.Equal(Vector2.zero, free.GetComponent<Rigidbody2D>().velocity);
    }

    [Fact]
    public void BallsCountTheirHitsSilentlyWhenSoundIsOffUntilTheNextGrab()
    {
        // Sound set to −1 is the off setting here: the hit is still counted and its clip played
        // once, at volume 0. The next Pull clears the count.
        Play.Start(2, () => PlayerPrefs.SetInt("Sound", -1));
        BallCollisionSound ball = Play.Ball.GetComponent<BallCollisionSound>();
        ball.SendMessage("OnCollisionEnter2D", new Collision2D(new GameObject("Wall"), Vector2.up));
        Assert.Equal(1, ball.hitCount);
        Assert.Single(ball.GetComponent<AudioSource>().played);
        Assert.Equal(0f, ball.GetComponent<AudioSource>().volume);
        Play.Pull(Vector2.down, lift: false);
        Assert.Equal(0, ball.hitCount);
    }

    [Fact]
    public void AnotherBallInTheTargetResetsTheShot()
    {
        Play.Start(3);
        Play.Run(0.5f);
        Block[] blocks = GameObject.Find("Required").transform.Cast<Transform>().Select(b => b.GetComponent<Block>()).ToArray();
        // All required blocks are disabled as if hit; a ball tagged OtherBall in the target then
        // leaves the level open and brings them back.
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
        // With two targets registered, the Pull puts the OtherBall back at the origin. One
        // SetInput plus the ball is not enough, and the second SetInput finishes the level.
        target.RegisterTarget();
        target.RegisterTarget();
        GameObject other = new GameObject("Other", typeof(Rigidbody2D), typeof(BallCollisionSound));
        other.tag = "OtherBall";
        other.transform.position = new Vector3(1f, 1f);
        Play.Pull(Vector2.down);
        Assert.Equal(Vector3.zero, other.transform.position);
        target.SetInput();
        Play.BallInTarget();
        Play.Run(0.1f);
        Assert.False(Finished());
        target.SetInput();
        Play.Run(0.1f);
        Assert.True(Finished());
    }
}
