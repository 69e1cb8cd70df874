// The start: does the engine's part on the stand-in (loads scene 0, runs frames, feeds the player's
// taps, touches and the physics' trigger event) and plays one short round as a new player would,
// printing what the player sees and what the outside services were asked.
using System;
using System.Linq;
using GoogleMobileAds.Api;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    public static int Main()
    {
        Scenes.Register();
        EngineHost.Load(0);
        Console.WriteLine("scene " + ActiveScene() + " loaded: main menu");
        // TapInfo is reached through the Canvas transform because GameObject.Find returns only
        // active objects, and the prompt may still be hidden at this point.
        GameObject tapInfo = GameObject.Find("Canvas").transform.Find("TapInfo").gameObject;
        // Each Expect ends the whole run with exit code 1 and a message when the awaited state
        // never arrives, so later steps can assume it holds.
        Expect(EngineHost.RunUntil(() => tapInfo.activeSelf), "the tap prompt");
        EngineHost.Frame();
        Console.WriteLine("tap prompt at " + Time.time.ToString("0.00") + "s: \"" + tapInfo.GetComponent<Text>().text + "\"");
        GameObject.Find("TapArea").GetComponent<Button>().Press();
        Expect(EngineHost.RunUntil(() => ActiveScene() != 0), "a scene after the menu");
        // The level number is the build index minus CurrentLevel.prevSceneCount; with the order
        // set up in Scenes, build index 2 prints level 1.
        Console.WriteLine("scene " + ActiveScene() + " loaded: level " + (ActiveScene() - CurrentLevel.prevSceneCount)
            + ", " + (LevelPrefs.OneFingerEnabled ? "one" : "two") + "-finger mode");

        // The grab starts at the centre of the Touch area, (0, -3.5) in the level builder, and the
        // pull ends 0.4 to the right of it and 1 below, at (0.4, -4.5).
        Vector2 grab = GameObject.Find("Touch").transform.position;
        Vector2 pull = grab + new Vector2(0.4f, -1f);
        // Every touch here is finger 0; Began and Ended pass the same point twice, so their screen
        // delta is zero.
        Touch(TouchPhase.Began, grab, grab);
        // Each of the five Moved frames covers one fifth of the pull and passes the previous
        // step's point, so every delta is a fifth of the whole pull; step 1 sits at grab + (0.08,
        // -0.2).
        for (int step = 1; step <= 5; step++)
            Touch(TouchPhase.Moved, grab + (pull - grab) * (step / 5f), grab + (pull - grab) * ((step - 1) / 5f));
        Touch(TouchPhase.Ended, pull, pull);
        GameObject ball = GameObject.FindWithTag("Player");
        Console.WriteLine("slingshot pulled by " + (pull - grab) + " and released: ball velocity " + ball.GetComponent<Rigidbody2D>().velocity);
        EngineHost.Run(0.5f);

        // The target's trigger handler is called directly with the ball's collider, in the way the
        // physics calls it when the ball enters the trigger.
        GameObject.Find("Target").SendMessage("OnTriggerEnter2D", ball.GetComponent<Collider2D>());
        // End is built inactive, so it too is found through its parent's transform instead of
        // GameObject.Find.
        Transform end = GameObject.Find("Canvas").transform.Find("End");
        Expect(EngineHost.RunUntil(() => end.gameObject.activeSelf), "the end screen");
        EngineHost.Run(1f);
        Transform endImage = end.Find("Image");
        // The star count is how many of the three end-screen star images are enabled, from 0 to 3.
        int stars = new[] { "StarLft", "StarMid", "StarRgt" }.Count(star => GameObject.Find(star).GetComponent<Image>().enabled);
        Console.WriteLine("end screen: time " + endImage.Find("TimeElapsedEnd").GetComponent<Text>().text + ", " + stars
            + " stars, points " + endImage.Find("TotalPointText").GetComponent<Text>().text);
        // LevelStatus holds one byte per level in Base64, indexed through LevelCodes; this
        // printout reads 255 as locked, and the times string keeps the same positions, split on
        // commas.
        byte[] status = Convert.FromBase64String(PlayerPrefs.GetString("LevelStatus"));
        string[] times = PlayerPrefs.GetString("LevelElapsedTime").Split(',');
        Console.WriteLine("saved: level 1 status " + status[LevelPrefs.LevelCodes[0]] + ", best time " + times[LevelPrefs.LevelCodes[0]]
            + "s; level 2 " + (status[LevelPrefs.LevelCodes[1]] == 255 ? "locked" : "open"));

        BannerView banner = BannerView.created.LastOrDefault();
        Console.WriteLine("banner: " + (banner == null ? "none" : banner.shown ? "shown" : "hidden")
            + "; interstitial " + (AdManager.interstitial.IsLoaded() ? "loaded" : "not loaded") + ", shown " + InterstitialAd.shownCount
            + " times; levels passed toward the next ad: " + LevelPrefs.levelPlayed + " of " + LevelPrefs.rate);
        Console.WriteLine("signed in: " + SocialFeatures.loginSuccessful + "; scores posted: "
            + string.Join(", ", PlayGamesPlatform.Instance.scores.Select(s => s.Value + " to " + s.Key)));

        endImage.Find("Next").GetComponent<Button>().Press();
        // Level 2 is build index 3, one past its level number.
        Expect(EngineHost.RunUntil(() => ActiveScene() == 3), "level 2");
        Console.WriteLine("Next pressed: scene " + ActiveScene() + " loaded: level " + (ActiveScene() - CurrentLevel.prevSceneCount));
        Expect(EngineHost.Errors.Count == 0, "a round without script errors");
        return 0;
    }

    private static int ActiveScene()
    {
        return SceneManager.GetActiveScene().buildIndex;
    }

    /// <summary>One finger for one frame, at world points turned into screen pixels.</summary>
    private static void Touch(TouchPhase phase, Vector2 world, Vector2 previous)
    {
        Vector2 screen = Camera.main.WorldToScreenPoint(world);
        // The delta is the pixel difference between this point and the previous one, both mapped
        // through the same camera; the delta time is one frame.
        EngineHost.Touches.Add(new Touch { fingerId = 0, phase = phase, position = screen, deltaPosition = screen - (Vector2)Camera.main.WorldToScreenPoint(previous), deltaTime = EngineHost.FrameTime });
        EngineHost.Frame();
    }

    private static void Expect(bool reached, string what)
    {
        if (reached) return;
        Console.Error.WriteLine("The round stopped: no " + what + ".");
        // Environment.Exit ends the process right away, so Main reaches its return 0 only when
        // every Expect has passed.
        Environment.Exit(1);
    }
}
