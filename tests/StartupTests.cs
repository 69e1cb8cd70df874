/*
 * Checks what scenes set up as they start: saved level statuses and times loaded into LevelPrefs,
 * the finger control mode, Facebook activation, the FPS overlay and ObjFader fades. Each test
 * seeds PlayerPrefs in the callback given to Play.Start, which runs before the scene loads, then
 * advances time with Play.Run and asserts on static state or components found by path.
 */
using System;
using System.Linq;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartupTests
{
    [Fact]
    public void SavedStatusesAndTimesLoadAtStart()
    {
        Play.Start(0, () => Play.Progress(new byte[] { 3, 1 }, new[] { 4.5f, 30f }));
        // Only two statuses are saved; the next level reads as 255 and its time as 1000000.
        Assert.Equal(new byte[] { 3, 1, 255 }, LevelPrefs.LevelStatus.Take(3));
        Assert.Equal(new[] { 4.5f, 30f, 1000000f }, LevelPrefs.LevelElapsedTime.Take(3));
    }

    [Fact]
    public void AnOldSaveWithStatusesOnlyGetsTimesByItsStars()
    {
        byte[] statuses = Enumerable.Repeat((byte)255, 500).ToArray();
        new byte[] { 0, 1, 2, 3 }.CopyTo(statuses, 0);
        Play.Start(0, () => PlayerPrefs.SetString("LevelStatus", Convert.ToBase64String(statuses)));
        // With no saved times, each status sets a time: 0 → 90, 1 → 45, 2 → 30, 3 → 15, and 255 →
        // 1000000.
        Assert.Equal(new[] { 90f, 45f, 30f, 15f, 1000000f }, LevelPrefs.LevelElapsedTime.Take(5));
    }

    [Fact]
    public void ASavedTwoFingerModeStartsTheTwoFingerControl()
    {
        Play.Start(2, () => PlayerPrefs.SetInt("FingerType", 0));
        Assert.False(LevelPrefs.OneFingerEnabled);
        GameObject control = GameObject.Find("Touch Control");
        Assert.True(control.GetComponent<TouchControl>().enabled);
        Assert.False(control.GetComponent<OneFingerTouchControl>().enabled);
    }

    [Fact]
    public void FacebookIsInitialisedAndActivatedAtStartAndOnResume()
    {
        Play.Start(0);
        Assert.True(FB.IsInitialized);
        Assert.Equal(1, FB.activations);
        EngineHost.Broadcast("OnApplicationPause", true);
        EngineHost.Broadcast("OnApplicationPause", false);
        // Activation after resuming happens later, within 0.6 seconds.
        Play.Run(0.6f);
        Assert.Equal(2, FB.activations);
    }

    [Fact]
    public void FpsDisplayDrawsTheFrameTime()
    {
        Play.Start(0);
        Play.Run(3f);
        // A 20 ms frame gives 1000 / 20 = 50 fps in the label.
        Assert.Contains("20.0 ms (50 fps)", GUI.labels);
    }

    [Fact]
    public void FaderFadesTextOutToItsTargetColourAndBackIn()
    {
        Play.Start(2);
        Text levelNo = Play.Get<Text>("Canvas/LevelNo");
        Play.Run(0.5f);
        // Halfway through the fade, alpha lies between its ends; after 1.2 seconds it is fully at
        // the target.
        Assert.InRange(levelNo.color.a, 0.3f, 0.7f);
        Play.Run(0.7f);
        Assert.Equal(new Color(1, 1, 1, 0), levelNo.color);
        levelNo.GetComponent<ObjFader>().TextFadeIn();
        Play.Run(0.5f);
        Assert.InRange(levelNo.color.a, 0.3f, 0.7f);
        Play.Run(0.7f);
        Assert.Equal(Color.white, levelNo.color);
        // With the time scale at zero the fade still completes in 1.2 seconds, so it does not run
        // on scaled time.
        Time.timeScale = 0f;
        levelNo.GetComponent<ObjFader>().TextFadeOut();
        Play.Run(1.2f);
        Assert.Equal(new Color(1, 1, 1, 0), levelNo.color);
    }

    [Fact]
    public void HiddenSpriteShowsOnlyWhileItsParentsColliderIsOn()
    {
        Play.Start(2);
        GameObject box = new GameObject("Box", typeof(BoxCollider2D));
        GameObject mark = new GameObject("Mark", typeof(SpriteRenderer));
        mark.transform.SetParent(box.transform);
        mark.AddComponent<ObjFader>().Set("objectType", 0).Set("fadeType", 3).Set("hideTime", 0.1f);
        // Off after 0.3 seconds with hideTime 0.1, back on within 0.25 seconds of the collider
        // being enabled again.
        box.GetComponent<BoxCollider2D>().enabled = false;
        Play.Run(0.3f);
        Assert.False(mark.GetComponent<SpriteRenderer>().enabled);
        box.GetComponent<BoxCollider2D>().enabled = true;
        Play.Run(0.25f);
        Assert.True(mark.GetComponent<SpriteRenderer>().enabled);
    }
}
