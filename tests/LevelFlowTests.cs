/*
 * Covers pausing and leaving a level. The pause menu slides in and time stops a second after the
 * press. Swipes, the back key, the pause buttons and the end panel then resume the game or load
 * scenes. Pause is the shared first step for every case that does not finish the level.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LevelFlowTests
{
    static RectTransform PauseMenu => (RectTransform)Play.Find("Canvas/PauseMenu").transform;

    /// <summary>
    /// Time still runs on the frame after the press and is 0 a second later, so the stop waits for
    /// the slide rather than coming with the click.
    /// </summary>
    static void Pause()
    {
        Play.Press("Canvas/Pause");
        Play.Frame();
        Assert.Equal(1f, Time.timeScale);
        Play.Run(1f);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(NextLevel.gamePaused);
    }

    [Fact]
    public void PauseSlidesTheMenuInThenStopsTimeAndContinueResumes()
    {
        Play.Start(2);
        Pause();
        // The menu sits at y -300 while shown and at 300 after Continue.
        Assert.Equal(-300f, PauseMenu.anchoredPosition.y);
        Text elapsed = Play.Get<Text>("Canvas/PauseMenu/TimeElapsed");
        Assert.True(elapsed.enabled);
        Assert.Equal(Time.timeSinceLevelLoad.ToString("0.0") + "s", elapsed.text);
        Play.Press("Canvas/PauseMenu/Continue");
        Play.Run(1f);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(NextLevel.gamePaused);
        Assert.Equal(300f, PauseMenu.anchoredPosition.y);
        Assert.NotNull(GameObject.Find("Touch Control"));
    }

    [Fact]
    public void ASwipeUpOrTheBackKeyResumes()
    {
        Play.Start(2);
        Pause();
        // An upward screen delta of 40 pixels resumes the game in the same frame.
        Play.Frame(Play.Finger(0, TouchPhase.Moved, Vector2.zero, new Vector2(2f, 40f)));
        Assert.Equal(1f, Time.timeScale);
        Play.Run(1f);
        Play.Key(KeyCode.Escape);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(NextLevel.gamePaused);
        Play.Key(KeyCode.Escape);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(NextLevel.gamePaused);
    }

    /// <summary>
    /// Scene 1 is level selection. Scene 193 holds level 192, the last regular level, and its Next
    /// returns to scene 1.
    /// </summary>
    [Theory]
    [InlineData(5, "Canvas/PauseMenu/Replay", 5)]
    [InlineData(5, "Canvas/PauseMenu/Exit", 1)]
    [InlineData(5, "Canvas/End/Image/Next", 6)]
    [InlineData(193, "Canvas/End/Image/Next", 1)]
    public void LevelButtonsLoadTheirScene(int scene, string button, int loaded)
    {
        Play.Start(scene);
        // End-panel cases finish the level by sending the target's trigger message; the other
        // cases open the pause menu first.
        if (button.Contains("End"))
        {
            Play.BallInTarget();
            Play.Run(0.1f);
        }
        else Pause();
        Play.Press(button);
        Play.Run(0.5f);
        Assert.Equal(scene, Play.Scene);
        // Until also stops on a fresh load of the same scene, detected by time since load dropping
        // below 0.1 s, which is how Replay is caught.
        Play.Until(() => Play.Scene != scene || Time.timeSinceLevelLoad < 0.1f);
        Assert.Equal(loaded, Play.Scene);
        // Only Replay reloads the same scene; there Escape pauses at once, showing the replayed
        // level started unpaused.
        if (loaded != scene) return;
        Play.Key(KeyCode.Escape);
        Assert.Equal(0f, Time.timeScale);
    }
}
