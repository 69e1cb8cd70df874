// The engine's part of the start: the build's scenes, made in code as the scene files would make them.
// Each builder creates the objects, components and serialized values that the scene's scripts look
// up, and wires buttons, toggles and the dropdown as a scene's listeners would be. The art is blank.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Each builder returns nothing; it leaves its objects in the open scene, and later builders rely
/// on names, tags and child order set here.
/// </summary>
public static class Scenes
{
    /// <summary>Build order: 0 main menu, 1 level selection, level n at n + 1, then the finger selection.</summary>
    public const int LevelCount = 200;
    /// <summary>
    /// With 200 levels after the two fixed scenes, levels fill build indexes 2 to 201 and the
    /// finger selection lands at 202, making 203 scenes in all.
    /// </summary>
    public const int FingerSelectionScene = LevelCount + 2;

    public static void Register()
    {
        // Clearing first lets Register run more than once without adding a second set of scenes
        // behind the first.
        EngineHost.Scenes.Clear();
        EngineHost.Scenes.Add(BuildMenu);
        EngineHost.Scenes.Add(BuildLevelSelection);
        // The loop runs from 2 up to but not including 202, giving exactly LevelCount level
        // builders after the menu and the level selection.
        for (int i = 2; i < FingerSelectionScene; i++)
        {
            // The loop variable is copied because a C# for loop shares one variable across its
            // iterations; without the copy every lambda would see 202 and build the same level.
            int buildIndex = i;
            EngineHost.Scenes.Add(() => BuildLevel(buildIndex));
        }
        EngineHost.Scenes.Add(BuildFingerSelection);
    }

    public static void BuildMenu()
    {
        // Scene code that uses Camera.main depends on the camera that MainCamera creates and tags.
        MainCamera();
        GameObject gameSound = new GameObject("GameSound");
        gameSound.AddComponent<AudioSource>().clip = new AudioClip();
        // GameSound gets two AudioSources: the first holds an effect clip, the second holds music
        // and plays as soon as it wakes. Sound is added only after both exist.
        AudioSource music = gameSound.AddComponent<AudioSource>();
        music.clip = new AudioClip();
        music.playOnAwake = true;
        gameSound.AddComponent<Sound>();
        GameObject manager = new GameObject("GameManager");
        manager.AddComponent<LevelPrefs>();
        manager.AddComponent<SocialFeatures>();
        // AdManager sits in the menu, so its Start requests an interstitial when none is held yet,
        // and the static field keeps it through later scene loads.
        manager.AddComponent<AdManager>();
        manager.AddComponent<FPSDisplay>();
        Sides();
        new GameObject("circle_shadow", typeof(SpriteRenderer));

        GameObject menuObject = new GameObject("Menu");
        // The LevelFade on the Menu object also serves the game center buttons wired further down.
        LevelFade fade = Fade(menuObject);
        Menu menu = menuObject.AddComponent<Menu>();
        Transform canvas = UI("Canvas", null, typeof(Canvas)).transform;
        Text title = Label("Title", canvas, "");
        // The label starts with the scene's default text; Localization receives the English and
        // Spanish alternatives.
        Text tap = Localized(Label("TapInfo", canvas, "Başlamak için dokun"), "Tap to begin", "Toca para empezar");
        // TapArea is the button the round presses to leave the menu through Menu.TapToBegin.
        Button("TapArea", canvas, menu.TapToBegin);
        GameObject tryMe = UI("TryMe", canvas);
        tryMe.SetActive(false);
        Animator circle = UI("Circle", canvas, typeof(Animator)).GetComponent<Animator>();

        GameObject settings = UI("Settings", canvas);
        // Anim makes its first name the default clip and turns off automatic play, so the settings
        // panel opens or closes only when Menu.Settings is given the Animation.
        Animation settingsAnim = Anim(settings, "SettingsClose", "SettingsOpen");
        Button("SettingsButton", canvas, () => menu.Settings(settingsAnim));
        Image soundImage = Button("Sound", settings.transform, menu.SoundOnOff).GetComponent<Image>();
        Image musicImage = Button("Music", settings.transform, menu.MusicOnOff).GetComponent<Image>();
        Image hapticImage = Button("Haptic", settings.transform, menu.HapticOnOff).GetComponent<Image>();
        // darkImage is set to null first because a lambda may only capture a local that is
        // definitely assigned; by the time the button is pressed it holds that button's Image.
        Image darkImage = null;
        darkImage = Button("Dark", settings.transform, () => menu.SwitchColorButton(darkImage)).GetComponent<Image>();
        Dropdown dropdown = UI("Language", settings.transform, typeof(Dropdown)).GetComponent<Dropdown>();
        // The dropdown reports its new option index to LanguageSelect.Language, and LanguageSelect
        // is given the canvas object.
        LanguageSelect languageSelect = dropdown.gameObject.AddComponent<LanguageSelect>().Set("canvas", canvas.gameObject);
        dropdown.onValueChanged.AddListener(languageSelect.Language);
        // In the menu, Menu.OneFingerEnable receives the two-finger toggle's changes.
        FingerToggles(settings.transform, menu.OneFingerEnable);
        UI("RemoveAds", settings.transform, typeof(Image), typeof(Button)).AddComponent<IAP_Buy>();
        // The link button passes an empty string to Menu.OpenLink.
        Button("Link", settings.transform, () => menu.OpenLink(""));

        GameObject info = UI("Info", canvas);
        Animation infoAnim = Anim(info, "InfoClose", "InfoOpen");
        Localized(Label("InfoText", info.transform, "Bilgi"), "About", "Acerca de");
        Button("InfoButton", canvas, () => menu.Info(infoAnim));
        // The LevelFade created above supplies the game center's expand, leaderboard and
        // achievements handlers, and the icon is handed to PlayGamesSelector.
        GameObject gameCenter = GameCenter(canvas, fade.ExpandGameCenter, fade.ShowLeaderboard, fade.ShowAchiecements);
        gameCenter.AddComponent<PlayGamesSelector>().Set("gameCenterIcon", UI("GameCenterIcon", gameCenter.transform));

        // These are the named values Menu reads; the Image references let the settings buttons
        // change their own pictures.
        menu.Set("title", title).Set("tapInfo", tap.gameObject).Set("circleAnimator", circle).Set("soundButton", soundImage)
            .Set("musicButton", musicImage).Set("hapticButton", hapticImage).Set("tryMe", tryMe).Set("buttonSound", new AudioClip());
    }

    public static void BuildLevelSelection()
    {
        MainCamera();
        LevelFade fade = Fade(new GameObject("Fade"));
        Sides();
        Transform canvas = UI("Canvas", null, typeof(Canvas)).transform;
        Label("Sapan", canvas, "");
        Button("Back", canvas, fade.Back);

        GameObject scroll = UI("Scroll", canvas, typeof(ScrollRect));
        GameObject viewport = UI("Viewport", scroll.transform);
        ((RectTransform)viewport.transform).sizeDelta = new Vector2(0, Screen.height);
        GameObject content = UI("Content", viewport.transform);
        ScrollRect scrollRect = scroll.GetComponent<ScrollRect>();
        scrollRect.content = (RectTransform)content.transform;
        scrollRect.viewport = (RectTransform)viewport.transform;
        // SecretInfo carries a Text child with "500" and the SecretLevelInfo that the secret
        // icon's info button calls.
        GameObject info = UI("SecretInfo", content.transform, typeof(Image));
        Label("Text", info.transform, "500");
        SecretLevelInfo secretInfo = info.AddComponent<SecretLevelInfo>();
        // Both icons are templates handed to LevelSelectionScript; the secret one starts inactive.
        GameObject icon = LevelIcon("Level", content.transform);
        GameObject secretIcon = LevelIcon("SecretLevel", content.transform);
        secretIcon.SetActive(false);
        // LevelIcon creates No, Stars, Lock, Info in that order, so child 3 is the Info button;
        // its persistent listener calls ShowInfo with the secret icon as the argument.
        secretIcon.transform.GetChild(3).GetComponent<Button>().onClick.AddPersistentListener(secretInfo, "ShowInfo", secretIcon);
        // firstBuildIndex 2 matches level 1's place in the build order; the other numbers are
        // passed on as they stand.
        content.AddComponent<LevelSelectionScript>().Set("skipLevelIconObject", true).Set("firstBuildIndex", 2)
            .Set("iconNumberInARow", 4).Set("horizontalSpaceBetweenIcons", 150).Set("verticalSpaceBetweenIcons", 160)
            .Set("bLevelsBegin", 105).Set("cLevelsBegin", 157).Set("secretLevelCount", 8)
            .Set("seperate", UI("Seperate", content.transform).transform).Set("seperate2", UI("Seperate2", content.transform).transform)
            .Set("secretSeperate", UI("SecretSeperate", content.transform).transform)
            .Set("levelIconObject", icon).Set("secretLevelIconObject", secretIcon).Set("buttonSound", new AudioClip());

        MenuTabAndColor tabs = scroll.AddComponent<MenuTabAndColor>();
        // Every scroll change goes to MenuTabAndColor.ScrollChange, and each tab button calls one
        // of its GoTo handlers.
        scrollRect.onValueChanged.AddListener(tabs.ScrollChange);
        tabs.Set("tab1", Button("Tab1", canvas, tabs.GoToOneBall)).Set("tab2", Button("Tab2", canvas, tabs.GoToTwoBall))
            .Set("tab3", Button("Tab3", canvas, tabs.GoToMultiBall))
            .Set("lrLines", new[] { UI("Line", canvas, typeof(Image)).GetComponent<Image>(), UI("Line", canvas, typeof(Image)).GetComponent<Image>() })
            .Set("totalStar", Label("TotalStar", canvas, "")).Set("totalPoint", Label("TotalPoint", canvas, "")).Set("buttonSound", new AudioClip());
    }

    /// <summary>Every level shares this builder; the tutorial levels and level 2's required blocks add to it.</summary>
    public static void BuildLevel(int buildIndex)
    {
        // Build index 3 gives 3 - 1 = level 2, which is what the tutorial checks below compare
        // against.
        int level = buildIndex - CurrentLevel.prevSceneCount;
        MainCamera().gameObject.AddComponent<CameraShake>();
        Fade(new GameObject("Fade"));
        // TouchControl accepts a grab only where the raycast hits an object tagged Touch; this
        // box, 5.6 by 3 around (0, -3.5), covers x from -2.8 to 2.8 and y from -5 to -2.
        GameObject touch = new GameObject("Touch", typeof(BoxCollider2D));
        touch.tag = "Touch";
        touch.transform.position = new Vector3(0, -3.5f);
        touch.GetComponent<BoxCollider2D>().size = new Vector2(5.6f, 3f);
        new GameObject("Background", typeof(BoxCollider2D)).GetComponent<BoxCollider2D>().size = new Vector2(6f, 10f);
        // BallCollisionSound requires an AudioSource, so adding it also adds the AudioSource whose
        // clip is set below.
        GameObject ball = new GameObject("Ball", typeof(SpriteRenderer), typeof(CircleCollider2D), typeof(Rigidbody2D), typeof(TrailRenderer), typeof(BallCollisionSound));
        ball.tag = "Player";
        ball.transform.position = new Vector3(0, -1f);
        // The ball starts kinematic, so it stays put until a pull and release make it dynamic.
        ball.GetComponent<Rigidbody2D>().isKinematic = true;
        ball.GetComponent<CircleCollider2D>().radius = 0.25f;
        ball.GetComponent<AudioSource>().clip = new AudioClip();
        SpriteRenderer dottedLine = new GameObject("Dotted Line", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
        GameObject target = new GameObject("Target", typeof(BoxCollider2D), typeof(TargetScript));
        target.transform.position = new Vector3(0, 4f);
        // The target is a trigger, so the ball passes into it and raises OnTriggerEnter2D instead
        // of bouncing off.
        target.GetComponent<BoxCollider2D>().isTrigger = true;
        target.GetComponent<AudioSource>().clip = new AudioClip();
        // The three star times are 5, 10 and 20 seconds, handed to TargetScript with the tag it
        // waits for.
        target.GetComponent<TargetScript>().Set("requiredTag", "Player").Set("threeStarTime", 5f).Set("twoStarTime", 10f).Set("oneStarTime", 20f);

        // Both controls share one object; TouchControl.Awake copies its values to
        // OneFingerTouchControl and enables only the one for the saved mode. TouchControl requires
        // an AudioSource, which supplies the tick clip.
        GameObject control = new GameObject("Touch Control", typeof(SpriteRenderer), typeof(LineRenderer), typeof(OneFingerTouchControl), typeof(TouchControl));
        control.GetComponent<AudioSource>().clip = new AudioClip();
        // TouchControl takes child 0 as the aim line, so Aim must stay the first child of Touch
        // Control.
        new GameObject("Aim", typeof(LineRenderer)).transform.SetParent(control.transform, false);

        GameObject canvasObject = UI("Canvas", null, typeof(Canvas));
        Transform canvas = canvasObject.transform;
        // The two-finger tutorial container starts hidden, and its steps are added only on levels
        // 1 and 21.
        GameObject twoFingerSteps = UI("Tutorial", canvas);
        twoFingerSteps.SetActive(false);
        // TouchControl.Start looks up this NextLevel through the object named Canvas, so the name
        // and the component must stay together.
        NextLevel nextLevel = canvasObject.AddComponent<NextLevel>();
        GameObject touchWarning = UI("TouchWarning", canvas);
        touchWarning.SetActive(false);
        // requiredBlocksTransform is left unset here; only level 2 sets it, further down.
        control.GetComponent<TouchControl>().Set("ball", ball).Set("dottedLine", dottedLine).Set("touchAreaWarning", touchWarning)
            .Set("ballForce", 3f).Set("releaseSound", new AudioClip());

        GameObject pauseMenu = UI("PauseMenu", canvas);
        Place(pauseMenu, 600f, 300f);
        // PauseSwipeUp starts disabled.
        pauseMenu.AddComponent<PauseSwipeUp>().enabled = false;
        Label("TimeElapsed", pauseMenu.transform, "");
        StarCheck(pauseMenu.transform);
        Button("Continue", pauseMenu.transform, nextLevel.Continue);
        Button("Replay", pauseMenu.transform, nextLevel.Replay);
        Button("Exit", pauseMenu.transform, nextLevel.Exit);
        GameObject fingerSelect = UI("FingerSelect", canvas);
        Place(fingerSelect, 200f, -100f);
        OneFingerEnabler enabler = fingerSelect.AddComponent<OneFingerEnabler>();
        // In a level, the two-finger toggle reports to OneFingerEnabler.FingerChange instead of
        // Menu.
        FingerToggles(fingerSelect.transform, enabler.FingerChange);
        Button("Pause", canvas, nextLevel.Pause);
        UI("Arrow", UI("Warning", canvas).transform);

        Transform stars = UI("Stars", canvas).transform;
        foreach (string star in new[] { "StarLft", "StarMid", "StarRgt" })
        {
            GameObject starObject = UI(star, stars, typeof(Image), typeof(AudioSource));
            // Each star gets a single Star clip and has it set as its default clip.
            Anim(starObject, "Star").clip = starObject.GetComponent<Animation>().GetClip("Star");
        }
        // End starts inactive with AdEnabler on it, and the round waits for it to become active.
        GameObject end = UI("End", canvas, typeof(AdEnabler));
        end.SetActive(false);
        Transform endImage = UI("Image", end.transform).transform;
        Label("TimeElapsedEnd", endImage, "");
        Label("TotalPointText", endImage, "");
        StarCheck(endImage);
        Button("Next", endImage, nextLevel.Next);
        Button("Replay", endImage, nextLevel.Replay);
        OpenLink openLink = endImage.gameObject.AddComponent<OpenLink>();
        Button("Menu", endImage, openLink.LoadMenu);
        Button("Link", endImage, () => openLink.OpenURL(""));
        // The end screen reuses the game center layout, with NextLevel's handlers in place of
        // LevelFade's.
        GameCenter(endImage, nextLevel.ExpandGameCenter, nextLevel.ShowPoints, nextLevel.ShowAchiecements);
        RateUs rate = UI("Rate", end.transform).AddComponent<RateUs>();
        Button("RateButton", rate.transform, rate.Rate);
        Button("Later", rate.transform, rate.Later);

        GameObject sure = UI("Sure", canvas, typeof(Image), typeof(Button));
        Hint hint = sure.AddComponent<Hint>();
        // Hint's Animation holds five clips; HintButtonOccur is the default because it comes
        // first.
        Anim(sure, "HintButtonOccur", "HintButtonHide", "HintButtonClose", "HintSureMenu", "HintSureMenuClose");
        sure.GetComponent<Button>().onClick.AddListener(hint.ShowMenu);
        Label("areusure", sure.transform, "Hints left:");
        UI("watchadforhint", sure.transform).SetActive(false);
        Button("Yes", sure.transform, hint.ShowHint);
        Button("No", sure.transform, hint.HideMenu);
        UI("HintCircular", canvas);
        UI("FingerMask", canvas, typeof(Image)).AddComponent<FingerMaskDisabler>();
        // The level number label gets an ObjFader aimed at fully transparent white.
        Label("LevelNo", canvas, level.ToString()).gameObject.AddComponent<ObjFader>()
            .Set("objectType", 2).Set("fadeType", 0).Set("fadeSpeed", 1f).Set("targetColor", new Color(1, 1, 1, 0));

        // The tutorial levels.
        if (level == 1 || level == 21)
        {
            GameObject[] steps = new GameObject[4];
            for (int i = 0; i < steps.Length; i++) steps[i] = UI("Step" + i, twoFingerSteps.transform);
            // Level 1 gets an enabled, switchable TwoFingerTutorial; level 21 gets the same four
            // steps with the component disabled and not switchable.
            canvasObject.AddComponent<TwoFingerTutorial>().Set("tutos", steps).Set("touchObj", control).Set("switchable", level == 1).enabled = level == 1;
        }
        if (level == 1)
        {
            GameObject oneFinger = UI("TutorialOneFing", canvas);
            GameObject tutor2 = UI("Tutor2", oneFinger.transform);
            tutor2.SetActive(false);
            // The second one-finger hint and its arrow play their clips automatically once tutor2
            // is activated.
            Anim(tutor2, "FadeAndHide").playAutomatically = true;
            Animation arrow = Anim(UI("Arrow", tutor2.transform), "Lv1Arrow");
            arrow.clip = arrow.GetClip("Lv1Arrow");
            arrow.playAutomatically = true;
            oneFinger.AddComponent<OneFingerTutorial>().Set("touchObj", control).Set("tutor1", UI("Tutor1", oneFinger.transform)).Set("tutor2", tutor2);
            // Only on level 1 does OneFingerEnabler get both tutorial objects to swap between.
            enabler.Set("oneFingTutorial", oneFinger).Set("twoFingTutorial", twoFingerSteps);
        }
        if (level == 2)
        {
            Transform required = new GameObject("Required").transform;
            for (int i = 0; i < 2; i++)
            {
                GameObject block = new GameObject("Block", typeof(SpriteRenderer), typeof(BoxCollider2D));
                block.tag = "Block";
                block.transform.SetParent(required, false);
                // The two blocks sit at y = 1, at x = 0 * 2 - 1 = -1 and 1 * 2 - 1 = 1; the
                // Required parent is at the origin, so these world positions equal local ones.
                block.transform.position = new Vector3(i * 2f - 1f, 1f);
                Anim(block, "BoxHit", "BoxHitReverse", "BoxLeft");
                // Block sits on each child itself, so TouchControl finds it without falling back
                // to the child's first child.
                block.AddComponent<Block>();
            }
            // Only here does TouchControl get required blocks, which is what lets it reset them on
            // each grab.
            control.GetComponent<TouchControl>().Set("requiredBlocksTransform", required);
            GameObject pauseTutorial = UI("PauseTutorial", canvas);
            pauseTutorial.AddComponent<PauseTutorial>().Set("tutor", UI("SwipeDown", pauseTutorial.transform));
        }
        if (level == 3)
            UI("TimedTutorial", canvas).AddComponent<OtherTutorialCodes>().Set("tut", UI("Tip", canvas));
        if (level == 7)
            UI("PauseHint", canvas).AddComponent<Lv7TutorialHide>().Set("buttonHeadlight", UI("Headlight", canvas));
        if (level == 21)
            UI("Lv21", canvas).AddComponent<Lv21Enabler>();
    }

    public static void BuildFingerSelection()
    {
        MainCamera();
        Fade(new GameObject("Fade"));
        Transform canvas = UI("Canvas", null, typeof(Canvas)).transform;
        FingerSelection selection = canvas.gameObject.AddComponent<FingerSelection>();
        Button("OneFinger", canvas, selection.OneFingerEnable);
        Button("TwoFinger", canvas, selection.TwoFingerEnable);
        Button("Continue", canvas, selection.Continue);
    }

    private static Camera MainCamera()
    {
        GameObject camera = new GameObject("Main Camera", typeof(Camera));
        // Camera.main returns the camera tagged MainCamera, which the touch code uses to convert
        // between screen and world points.
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0, 0, -10f);
        return camera.GetComponent<Camera>();
    }

    private static void Sides()
    {
        new GameObject("Side", typeof(MeshRenderer)).transform.SetParent(new GameObject("Sides").transform, false);
    }

    private static LevelFade Fade(GameObject owner)
    {
        // Every scene's LevelFade gets a texture, a speed of 1 and two step sounds.
        return owner.AddComponent<LevelFade>().Set("fadeOutTexture", new Texture2D()).Set("levelFadeSpeed", 1f)
            .Set("step1", new AudioClip()).Set("step2", new AudioClip());
    }

    private static GameObject UI(string name, Transform parent, params Type[] types)
    {
        // RectTransform is put first in the type list so the object is made with a RectTransform,
        // which Place and the scroll setup cast to.
        Type[] all = new Type[types.Length + 1];
        all[0] = typeof(RectTransform);
        types.CopyTo(all, 1);
        GameObject go = new GameObject(name, all);
        // Passing false keeps the local values as created; a null parent leaves the object at the
        // scene root.
        go.transform.SetParent(parent, false);
        return go;
    }

    private static Text Label(string name, Transform parent, string text)
    {
        Text label = UI(name, parent, typeof(Text)).GetComponent<Text>();
        label.text = text;
        return label;
    }

    private static Text Localized(Text text, string english, string spanish)
    {
        text.gameObject.AddComponent<Localization>().Set("english", english).Set("spanish", spanish);
        return text;
    }

    private static Button Button(string name, Transform parent, UnityAction onClick)
    {
        Button button = UI(name, parent, typeof(Image), typeof(Button)).GetComponent<Button>();
        button.onClick.AddListener(onClick);
        return button;
    }

    private static Animation Anim(GameObject owner, params string[] clips)
    {
        // Callers must pass at least one name, since the first name becomes the default clip;
        // every name gets its own empty AnimationClip.
        Animation anim = owner.AddComponent<Animation>();
        foreach (string clip in clips) anim.AddClip(new AnimationClip(), clip);
        anim.clip = anim.GetClip(clips[0]);
        anim.playAutomatically = false;
        return anim;
    }

    private static void Place(GameObject panel, float height, float y)
    {
        RectTransform rect = (RectTransform)panel.transform;
        // The height goes into sizeDelta with zero width, and y is measured from the anchors.
        rect.sizeDelta = new Vector2(0, height);
        rect.anchoredPosition = new Vector2(0, y);
    }

    private static void StarCheck(Transform parent)
    {
        Transform check = UI("StarCheck", parent).transform;
        // StarCheck holds three empty labels in the order ThreeStar, TwoStar, OneStar.
        foreach (string stars in new[] { "ThreeStar", "TwoStar", "OneStar" }) Label(stars, check, "");
    }

    /// <summary>The one-finger and two-finger toggles; the two-finger one carries the choice, as in the scenes.</summary>
    private static void FingerToggles(Transform parent, UnityAction<bool> twoFingerChanged)
    {
        ToggleGroup group = parent.gameObject.AddComponent<ToggleGroup>();
        Toggle one = UI("OneFinger", parent, typeof(Toggle), typeof(PauseMenuFingerSelection)).GetComponent<Toggle>();
        // The two-finger toggle starts on, and the shared ToggleGroup keeps only one of the pair
        // on.
        Toggle two = UI("TwoFinger", parent, typeof(Toggle)).GetComponent<Toggle>().Set("on", true);
        one.group = two.group = group;
        // Only the two-finger toggle's changes reach the handler; the one-finger toggle carries
        // PauseMenuFingerSelection instead.
        two.onValueChanged.AddListener(twoFingerChanged);
    }

    private static GameObject GameCenter(Transform parent, Action<Animation> expand, UnityAction leaderboard, UnityAction achievements)
    {
        GameObject gameCenter = UI("GameCenter", parent);
        Animation anim = Anim(gameCenter, "GameCenter", "GameCenterExpand", "GameCenterHide", "GameCenterExpandHor", "GameCenterHideHor");
        // The expand button hands the game center's own Animation to the handler; the five clip
        // names go in with GameCenter as the default.
        Button("Expand", gameCenter.transform, () => expand(anim));
        Button("Leaderboard", gameCenter.transform, leaderboard);
        Button("Achievements", gameCenter.transform, achievements);
        return gameCenter;
    }

    private static GameObject LevelIcon(string name, Transform parent)
    {
        // Child order is relied on elsewhere: No 0, Stars 1, Lock 2, Info 3, three Frames 4 to 6,
        // Time 7.
        GameObject icon = UI(name, parent, typeof(Image), typeof(Button));
        Label("No", icon.transform, "1");
        Transform stars = UI("Stars", icon.transform).transform;
        for (int i = 0; i < 3; i++) UI("Star", stars, typeof(Image)).SetActive(false);
        UI("Lock", icon.transform, typeof(Image)).SetActive(false);
        UI("Info", icon.transform, typeof(Image), typeof(Button));
        // The counter runs 4 to 6 only to match the child indexes the three Frames take; the loop
        // body does not use it.
        for (int i = 4; i < 7; i++) UI("Frame", icon.transform, typeof(Image));
        // The Time label starts disabled.
        Label("Time", icon.transform, "").enabled = false;
        return icon;
    }
}
