/*
 * Tests the slingshot in level one, scene 2, in both finger modes. Pulling from the Touch object's
 * position holds the ball kinematic at the finger, and lifting launches it. It also checks the
 * warning shown for a touch outside the area, and the pause that a swipe down there requests.
 */
using UnityEngine;
using Xunit;

public class SlingshotTests
{
    /// <summary>
    /// A pull by (0.5, -1) must launch at (-1.5, 3), three times the pull reversed, in either mode.
    /// </summary>
    static readonly Vector2 By = new Vector2(0.5f, -1f), Launch = new Vector2(-1.5f, 3f);

    [Fact]
    public void OneFingerDragPinsTheBallAndReleaseLaunchesIt()
    {
        Play.Start(2);
        Rigidbody2D ball = Play.Ball.GetComponent<Rigidbody2D>();
        Vector2 grab = Play.Pull(By, lift: false);
        Assert.True(ball.isKinematic);
        Assert.Equal(grab + By, (Vector2)ball.transform.position);
        Play.Frame(Play.Finger(0, TouchPhase.Ended, grab + By));
        Assert.False(ball.isKinematic);
        Assert.Equal(Launch, ball.velocity);
        // ballReleased turns true only some time after launch: within 0.12 s in one-finger mode
        // and within 0.35 s with two fingers.
        Assert.False(TouchControl.ballReleased);
        Play.Run(0.12f);
        Assert.True(TouchControl.ballReleased);
    }

    [Fact]
    public void TwoFingersHoldAndPullAndLiftingTheSecondLaunches()
    {
        Play.Start(2, () => PlayerPrefs.SetInt("FingerType", 0));
        Rigidbody2D ball = Play.Ball.GetComponent<Rigidbody2D>();
        Vector2 grab = GameObject.Find("Touch").transform.position;
        // Finger 1 alone, with no finger 0 held at the grab point, leaves the ball still and
        // kinematic.
        Play.Frame(Play.Finger(1, TouchPhase.Began, grab + By));
        Play.Frame(Play.Finger(1, TouchPhase.Moved, grab + By));
        Play.Frame(Play.Finger(1, TouchPhase.Ended, grab + By));
        Assert.True(ball.isKinematic);
        Assert.Equal(Vector2.zero, ball.velocity);

        Play.Frame(Play.Finger(0, TouchPhase.Began, grab));
        // While the ball is held, its collider is a trigger; it turns solid again after release.
        Play.Frame(Play.Finger(0, TouchPhase.Stationary, grab), Play.Finger(1, TouchPhase.Moved, grab + By));
        Assert.Equal(grab + By, (Vector2)ball.transform.position);
        Assert.True(ball.GetComponent<CircleCollider2D>().isTrigger);
        Play.Frame(Play.Finger(0, TouchPhase.Stationary, grab), Play.Finger(1, TouchPhase.Ended, grab + By));
        Assert.Equal(Launch, ball.velocity);
        Play.Run(0.35f);
        Assert.True(TouchControl.ballReleased);
        Assert.False(ball.GetComponent<CircleCollider2D>().isTrigger);
    }

    [Theory]
    [InlineData(1)]
    [InlineData(0)]
    public void ATouchOutsideTheAreaWarnsAndASwipeDownThereAsksForAPause(int fingerType)
    {
        Play.Start(2, () => PlayerPrefs.SetInt("FingerType", fingerType));
        Play.Ball.GetComponent<Rigidbody2D>().isKinematic = false;
        GameObject.Find("Background").GetComponent<BoxCollider2D>().enabled = false;
        Vector2 outside = new Vector2(0f, -1.5f);
        // The touch at (0, -1.5) lies outside the area, and it turns the dotted line red on the
        // same frame.
        Play.Frame(Play.Finger(0, TouchPhase.Began, outside));
        Assert.Equal(new Color(255, 0, 0, 255), GameObject.Find("Dotted Line").GetComponent<SpriteRenderer>().color);
        Play.Frame(Play.Finger(0, TouchPhase.Moved, outside, new Vector2(20f, 0f)));
        GameObject warning = Play.Find("Canvas/TouchWarning");
        Assert.True(warning.activeSelf);
        // A sideways move shows the warning at local x 217, and a 30-pixel move down hides it. The
        // pause comes only after the lift, within one second.
        Assert.Equal(217f, warning.transform.localPosition.x);
        Play.Frame(Play.Finger(0, TouchPhase.Moved, outside, new Vector2(2f, -30f)));
        Assert.False(warning.activeSelf);
        Assert.False(NextLevel.gamePaused);
        Play.Frame(Play.Finger(0, TouchPhase.Ended, outside));
        Play.Run(1f);
        Assert.True(NextLevel.gamePaused);
    }
}
