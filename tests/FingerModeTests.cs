/*
 * Drives the finger-mode choice and the early tutorials through Play. Each Start resets the game's
 * statics, applies any preset prefs and shows the main menu, then loads the asked scene half a
 * second later. Touches are given as world points and turned into screen points by the main
 * camera. Results are read from PlayerPrefs, static flags and the active state of named canvas
 * objects. The FingerType key ties the tests together: choosing one finger saves 1 and choosing
 * two saves 0.
 */
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;
using Xunit;

public class FingerModeTests
{
    [Fact]
    public void PauseMenuToggleSwitchesTheModeAndShowsItsTutorial()
    {
        // Scene numbers run one above level numbers, so scene 2 is level one; with no FingerType
        // saved, one-finger mode is expected by default.
        Play.Start(2);
        // At 0.3 s into the level, no finger-selection analytics event has been sent yet.
        Play.Run(0.3f);
        Assert.True(LevelPrefs.OneFingerEnabled);
        Assert.DoesNotContain("One_Finger_Selection_Android", Analytics.events);
        // Press returns whether the toggle took the click. The switch must save 0 and swap which
        // touch component on Touch Control is enabled, within that same call.
        Assert.True(Play.Get<Toggle>("Canvas/FingerSelect/TwoFinger").Press());
        Assert.Equal(0, PlayerPrefs.GetInt("FingerType"));
        GameObject control = GameObject.Find("Touch Control");
        Assert.True(control.GetComponent<TouchControl>().enabled);
        Assert.False(control.GetComponent<OneFingerTouchControl>().enabled);
        // The two-finger tutorial appears only after a further 0.4 s, while the one-finger
        // tutorial stays hidden.
        Play.Run(0.4f);
        Assert.True(Play.Find("Canvas/Tutorial").activeSelf);
        Assert.False(Play.Find("Canvas/TutorialOneFing").activeSelf);
    }

    [Fact]
    public void ModeIsChosenInTheMenuAndTheFingerSelectionContinuesToLevelSix()
    {
        // The toggle in the menu's settings panel saves the choice before any level loads, so the
        // finger selection scene opens after it with FingerType 0.
        Play.Start(0);
        Assert.True(Play.Get<Toggle>("Canvas/Settings/TwoFinger").Press());
        Assert.Equal(0, PlayerPrefs.GetInt("FingerType"));
        Play.Load(Scenes.FingerSelectionScene);
        Play.Press("Canvas/OneFinger");
        Assert.True(LevelPrefs.OneFingerEnabled);
        Assert.Equal(1, PlayerPrefs.GetInt("FingerType"));
        Play.Press("Canvas/Continue");
        // Continue does not switch scenes at once. Until waits up to ten seconds and fails after
        // that; scene 7 is level six.
        Play.Until(() => Play.Scene != Scenes.FingerSelectionScene);
        Assert.Equal(7, Play.Scene);
    }

    [Fact]
    public void OneFingerTutorialStepsOnALongDragAndStopsTheArrowAfterTheLift()
    {
        Play.Start(2);
        // A first tap and lift at (-2.5, -3.5) must leave the one-finger tutorial enabled rather
        // than end it.
        Play.Frame(Play.Finger(0, TouchPhase.Began, new Vector2(-2.5f, -3.5f)));
        Play.Frame(Play.Finger(0, TouchPhase.Ended, new Vector2(-2.5f, -3.5f)));
        Assert.True(Play.Get<OneFingerTutorial>("Canvas/TutorialOneFing").enabled);
        Play.Frame(Play.Finger(0, TouchPhase.Began, new Vector2(-2.5f, -3.5f)));
        Assert.True(Play.Find("Canvas/TutorialOneFing/Tutor1").activeSelf);
        // A drag of 3.7 world units to the right, from x -2.5 to 1.2, is long enough to move from
        // step 1 to step 2 in a single frame.
        Play.Frame(Play.Finger(0, TouchPhase.Moved, new Vector2(1.2f, -3.5f)));
        Assert.False(Play.Find("Canvas/TutorialOneFing/Tutor1").activeSelf);
        Assert.True(Play.Find("Canvas/TutorialOneFing/Tutor2").activeSelf);
        Animation arrow = Play.Get<Animation>("Canvas/TutorialOneFing/Tutor2/Arrow");
        Play.Run(0.5f);
        // Lifting after half a second fades step 2 with FadeAndHide at three times normal speed,
        // while its arrow keeps playing Lv1Arrow.
        Play.Frame(Play.Finger(0, TouchPhase.Ended, new Vector2(1.2f, -3.5f)));
        Animation tutor2 = Play.Get<Animation>("Canvas/TutorialOneFing/Tutor2");
        Assert.Equal("FadeAndHide", tutor2.playing);
        Assert.Equal(3f, tutor2["FadeAndHide"].speed);
        Assert.Equal("Lv1Arrow", arrow.playing);
        // Two seconds later the arrow has stopped, and its clip time modulo 1 lies between 0.95
        // and 1. So it is left near a whole-second mark rather than midway.
        Play.Run(2f);
        Assert.Null(arrow.playing);
        Assert.InRange(arrow["Lv1Arrow"].time % 1f, 0.95f, 1f);
    }

    [Fact]
    public void TwoFingerTutorialStepsWithTheSecondFingerAndRestartsWithoutTheFirst()
    {
        // The prefs callback runs before the menu loads, so this start is in two-finger mode;
        // child 0 of Tutorial is the first step.
        Play.Start(2, () => PlayerPrefs.SetInt("FingerType", 0));
        GameObject steps = Play.Find("Canvas/Tutorial");
        Vector2 grab = new Vector2(0f, -3.5f), tap = new Vector2(1f, 1f);
        Assert.True(steps.transform.GetChild(0).gameObject.activeSelf);
        GameObject.Find("Background").GetComponent<BoxCollider2D>().enabled = false;
        // Finger 0 starts at (0, -1.5), the point SlingshotTests treats as outside the touch area.
        // When finger 1's tap then ends, the tutorial goes back to step 0 and hides step 2.
        Play.Frame(Play.Finger(0, TouchPhase.Began, new Vector2(0f, -1.5f)));
        Play.Frame(Play.Finger(0, TouchPhase.Moved, new Vector2(0f, -1.5f)));
        Assert.False(steps.transform.GetChild(1).gameObject.activeSelf);
        Play.Frame(Play.Finger(1, TouchPhase.Began, tap));
        Assert.True(steps.transform.GetChild(2).gameObject.activeSelf);
        Play.Frame(Play.Finger(1, TouchPhase.Ended, tap));
        Assert.True(steps.transform.GetChild(0).gameObject.activeSelf);
        Assert.False(steps.transform.GetChild(2).gameObject.activeSelf);

        // With finger 0 held at the grab point (0, -3.5) while finger 1 taps and lifts, the
        // tutorial finishes and the TwoFingerTutorial component on Canvas is disabled.
        Play.Frame(Play.Finger(0, TouchPhase.Began, grab));
        Play.Frame(Play.Finger(0, TouchPhase.Stationary, grab), Play.Finger(1, TouchPhase.Began, tap));
        Play.Frame(Play.Finger(0, TouchPhase.Stationary, grab), Play.Finger(1, TouchPhase.Ended, tap));
        Assert.False(GameObject.Find("Canvas").GetComponent<TwoFingerTutorial>().enabled);
    }

    [Fact]
    public void PauseTutorialHidesOnASwipeDownAndATimedTutorialAfterTwoSeconds()
    {
        Play.Start(3);
        // In scene 3, a single move with a screen delta of 30 pixels down hides the pause
        // tutorial's swipe-down hint at once.
        Play.Frame(Play.Finger(0, TouchPhase.Moved, new Vector2(1f, 2f), new Vector2(0f, -30f)));
        Assert.False(Play.Find("Canvas/PauseTutorial/SwipeDown").activeSelf);

        // Scene 4's tip is timed: it is shown on load and gone two seconds later.
        Play.Load(4);
        Assert.True(Play.Find("Canvas/Tip").activeSelf);
        Play.Run(2f);
        Assert.False(Play.Find("Canvas/Tip").activeSelf);
    }

    [Fact]
    public void LevelSevenHintHidesAfterAPauseAndLevelTwentyOneStartsTheTwoFingerTutorial()
    {
        // Scene 8 is level seven, whose headlight hint is shown on load.
        Play.Start(8);
        Assert.True(Play.Find("Canvas/Headlight").activeSelf);
        // Two Escape presses one frame apart pause and then resume the game. One second later,
        // both the pause hint and the headlight are hidden.
        Play.Key(KeyCode.Escape);
        Play.Frame();
        Play.Key(KeyCode.Escape);
        Play.Run(1f);
        Assert.False(Play.Find("Canvas/PauseHint").activeSelf);
        Assert.False(Play.Find("Canvas/Headlight").activeSelf);

        // Scene 22, level twenty-one, enables the two-finger tutorial at step 0, and Tutorial is
        // still active one frame later.
        Play.Load(22);
        Assert.True(GameObject.Find("Canvas").GetComponent<TwoFingerTutorial>().enabled);
        Assert.True(Play.Find("Canvas/Tutorial/Step0").activeSelf);
        Play.Frame();
        Assert.True(Play.Find("Canvas/Tutorial").activeSelf);
    }
}
