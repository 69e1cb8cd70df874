/*
 * Controls the in-level menus. Pause slides the pause menu and finger selector in with coroutines,
 * and PauseIn ends by calling OnApplicationPause(true), which stops time and sets the static
 * gamePaused that other scripts poll. Continue restores time and slides both panels out.
 * pauseInWorking and pauseOutWorking keep a new slide from starting while one is running. Next,
 * Replay and Exit wait for the LevelFade fade and then load the next scene, the same scene or
 * scene 1. The social buttons open Play Games screens, or ask for login first.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Advertisements;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

/// <summary>
/// Screen events: Replay game, continue, next level
/// </summary>
public class NextLevel : MonoBehaviour {

    /// <summary>
    /// Static, so it outlives scene loads; Awake resets it for each level.
    /// </summary>
    public static bool gamePaused = false;

    [SerializeField] AudioClip gameCenterSound;
    [SerializeField] AudioClip buttonSound;

    LevelFade lvFade;
    GameObject touchObj;
    RectTransform pauseMenu;
    RectTransform fingerSelect;
    TouchControl touchControl;
    GameObject midPointWarnArrow;
    Text menuElapsedTimeText;
    PauseSwipeUp swipeUp;

    SpriteRenderer dottedLine;
    Color defDotColor;

    bool pauseInWorking, pauseOutWorking;
    bool gameCenterExpand;
    int currentScene;

    void Awake() {

        lvFade = GameObject.Find("Fade").GetComponent<LevelFade>();
        touchObj = GameObject.Find("Touch Control");

        pauseMenu = transform.FindChild("PauseMenu").GetComponent<RectTransform>();
        fingerSelect = transform.FindChild("FingerSelect").GetComponent<RectTransform>();
        menuElapsedTimeText = pauseMenu.transform.FindChild("TimeElapsed").GetComponent<Text>();
        swipeUp = pauseMenu.GetComponent<PauseSwipeUp>();

        menuElapsedTimeText.enabled = false;

        midPointWarnArrow = transform.FindChild("Warning").GetChild(0).gameObject;

        touchControl = touchObj.GetComponent<TouchControl>();
        dottedLine = touchControl.dottedLine;
        defDotColor = dottedLine.color;

        // OnApplicationPause does nothing while this flag is set, so it is cleared for each new
        // level.
        TargetScript.isGameFinished = false;
        gamePaused = false;

        currentScene = SceneManager.GetActiveScene().buildIndex;
    }

    public void Next() {

        StartCoroutine("FadeOut");

        if (Sound.IsOn()) {
            AudioSource.PlayClipAtPoint(buttonSound, Vector3.zero, 0.25f);
        }
    }

    public void Continue()
    {

        // Time resumes even when a slide is running and the guard below skips the rest.
        Time.timeScale = 1f;

        if (!pauseOutWorking && !pauseInWorking)
        {
            // Hide pause screen:
            StopAllCoroutines();
            // StopAllCoroutines above ends a FingerIn that may still be running, since it has no
            // flag, so it cannot fight FingerOut.
            StartCoroutine("PauseOut");
            StartCoroutine("FingerOut");

            if (Sound.IsOn())
            {
                AudioSource.PlayClipAtPoint(buttonSound, Vector3.zero, 0.25f);
            }
        }

        GameObject HintButton;

        if ((HintButton = GameObject.Find("Sure")) != null && Hint.hintButtonIsShown)
        {
            // Hide hint button:
            Animation hintAnimation = HintButton.GetComponent<Animation>();

            hintAnimation.Play("HintButtonOccur");

            // The hide clip is queued only once; hintButtonIsHidden keeps later resumes from
            // queuing it again.
            if (!(Hint.hintButtonIsHidden))
            {
                hintAnimation.PlayQueued("HintButtonHide");
                Hint.hintButtonIsHidden = true;
            }
        }

        if (LevelPrefs.bannView != null)
        {
            LevelPrefs.bannView.Hide();
        }
    }

    public void Replay() {

        // Disabling the swipe stops an upward swipe during the fade from calling Continue. Setting
        // timeScale to 1 lets the fade's WaitForSeconds, which runs on scaled time, run out.
        pauseMenu.GetComponent<PauseSwipeUp>().enabled = false;
        fingerSelect.gameObject.SetActive(false);
        Time.timeScale = 1f;

        StartCoroutine("FadeOutReplay");

        if (Sound.IsOn()) {
            AudioSource.PlayClipAtPoint(buttonSound, Vector3.zero, 0.25f);
        }
    }

    public void Exit() {

        pauseMenu.GetComponent<PauseSwipeUp>().enabled = false;
        fingerSelect.gameObject.SetActive(false);
        Time.timeScale = 1f;

        StartCoroutine("FadeOutExit");

        if (Sound.IsOn()) {
            AudioSource.PlayClipAtPoint(buttonSound, Vector3.zero, 0.25f);
        }
    }

    public void Pause() {

        // Pause does not stop time itself; that happens in OnApplicationPause when PauseIn
        // finishes.
        if (!pauseInWorking && !pauseOutWorking)
        {

            GameObject HintButton;

            if ((HintButton = GameObject.Find("Sure")) != null && Hint.hintButtonIsShown)
            {
                // Hide hint button:
                Animation hintAnimation = HintButton.GetComponent<Animation>();
                hintAnimation.Play("HintButtonClose");
            }

            // Stops a FingerOut that may still be running so it cannot pull the selector back
            // down.
            StopAllCoroutines();

            // Show pause screen:
            StartCoroutine("PauseIn");
            StartCoroutine("FingerIn");
            touchObj.SetActive(false);
        }
    }

    IEnumerator FingerIn()
    {

        float beginTime = Time.time;

        while (fingerSelect.anchoredPosition.y < fingerSelect.sizeDelta.y / 2)
        {

            // The lerp factor reaches 1 after 0.5 s of game time. The target lies 28 units past
            // the stop line, so the loop ends instead of only nearing it. With sizeDelta.y 200,
            // the loop stops once y reaches 100 and the panel is then set to 120.
            fingerSelect.anchoredPosition = Vector3.Lerp(fingerSelect.anchoredPosition, new Vector3(0, fingerSelect.sizeDelta.y / 2 + 28, 0), (Time.time - beginTime) * 2);

            yield return new WaitForSeconds(0.02f);
        }

        fingerSelect.anchoredPosition = new Vector3(0, fingerSelect.sizeDelta.y / 2 + 20, 0);
    }

    IEnumerator FingerOut()
    {

        float beginTime = Time.time;

        while (fingerSelect.anchoredPosition.y > -fingerSelect.sizeDelta.y / 2)
        {

            // Mirrors FingerIn: aiming 2 units below the stop line lets the loop end, and the
            // panel is then set exactly on it.
            fingerSelect.anchoredPosition = Vector3.Lerp(fingerSelect.anchoredPosition, new Vector3(0, -fingerSelect.sizeDelta.y / 2 - 2, 0), (Time.time - beginTime) * 2);

            yield return new WaitForSeconds(0.02f);
        }

        fingerSelect.anchoredPosition = new Vector3(0, -fingerSelect.sizeDelta.y / 2, 0);
    }

    IEnumerator PauseIn() {

        pauseInWorking = true;
        float beginTime = Time.time;
        // Enabling PauseSwipeUp lets an upward swipe resume the game and shows the banner for
        // unpaid players.
        swipeUp.enabled = true;

        while (pauseMenu.anchoredPosition.y > -pauseMenu.sizeDelta.y / 2) {

            midPointWarnArrow.SetActive(false);
            pauseMenu.anchoredPosition = Vector3.Lerp(pauseMenu.anchoredPosition, new Vector3(0, -pauseMenu.sizeDelta.y / 2 - 2, 0), (Time.time - beginTime) * 2);

            yield return new WaitForSeconds(0.01f);
        }

        pauseMenu.anchoredPosition = new Vector3(0, -pauseMenu.sizeDelta.y / 2, 0);
        midPointWarnArrow.SetActive(false);
        // Time stops only here, after the slide, because the WaitForSeconds steps above run on
        // scaled time and would not finish at timeScale 0.
        OnApplicationPause(true);
        pauseInWorking = false;
    }

    IEnumerator PauseOut() {

        pauseOutWorking = true;
        // gamePaused is cleared before the slide; timeScale was already set to 1 by Continue.
        OnApplicationPause(false);
        swipeUp.enabled = false;

        float beginTime = Time.time;

        while (pauseMenu.anchoredPosition.y < pauseMenu.sizeDelta.y / 2) {

            pauseMenu.anchoredPosition = Vector3.Lerp(pauseMenu.anchoredPosition, new Vector3(0, pauseMenu.sizeDelta.y / 2 + 2, 0), (Time.time - beginTime) * 2);
            yield return new WaitForSeconds(0.01f);
        }

        pauseMenu.anchoredPosition = new Vector3(0, pauseMenu.sizeDelta.y / 2, 0);
        // Touch control returns only after the menu has left the screen.
        touchObj.SetActive(true);
        pauseOutWorking = false;
        menuElapsedTimeText.enabled = false;
    }

    IEnumerator FadeOut() {

        // BeginLevelFade returns the fade length, which the wait below uses.
        float fadeTime = lvFade.BeginLevelFade(1);
        int nextScene = currentScene + 1;

        // Example: with 30 scenes in the build, leaving scene 20 gives 21, which equals 30 - 9, so
        // scene 1 loads instead.
        if (nextScene == SceneManager.sceneCountInBuildSettings - 9) {
            nextScene = 1;
        }

        yield return new WaitForSeconds(fadeTime);

        SceneManager.LoadScene(nextScene);
    }

    IEnumerator FadeOutReplay() {

        float fadeTime = lvFade.BeginLevelFade(1);

        yield return new WaitForSeconds(fadeTime);

        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    IEnumerator FadeOutExit() {

        float fadeTime = lvFade.BeginLevelFade(1);

        yield return new WaitForSeconds(fadeTime);

        SceneManager.LoadScene(1);
    }

    public void ExpandGameCenter(Animation anim) {

        // The flag tracks whether the panel is expanded. Hiding queues the GameCenter clip after
        // GameCenterHide, and expanding uses its own sound at volume 0.18.
        if (gameCenterExpand) {

            gameCenterExpand = false;
            anim.Play("GameCenterHide");
            anim.PlayQueued("GameCenter");

            if (Sound.IsOn()) {
                AudioSource.PlayClipAtPoint(buttonSound, Vector3.zero, 0.25f);
            }
        } else {

            gameCenterExpand = true;
            anim.Play("GameCenterExpand");

            if (Sound.IsOn()) {
                AudioSource.PlayClipAtPoint(gameCenterSound, Vector3.zero, 0.18f);
            }
        }
    }

    public void ShowLeaderboard() {

        if (Sound.IsOn()) {
            AudioSource.PlayClipAtPoint(buttonSound, Vector3.zero, 0.25f);
        }
    }
    
    public void ShowPoints()
    {

        if (Sound.IsOn())
        {
            AudioSource.PlayClipAtPoint(buttonSound, Vector3.zero, 0.25f);
        }

        // Without a login the press only starts authentication, and the player must press again to
        // see the leaderboard.
        if (SocialFeatures.loginSuccessful)
        {
            PlayGamesPlatform.Instance.ShowLeaderboardUI("LEADERBOARD_ID_PLACEHOLDER");
        }
        else
        {
            SocialFeatures.AuthenticateUser();
        }
    }

    public void ShowAchiecements() {

        if (Sound.IsOn()) {
            AudioSource.PlayClipAtPoint(buttonSound, Vector3.zero, 0.25f);
        }

        if (SocialFeatures.loginSuccessful)
        {
            Social.ShowAchievementsUI();
        }
        else
        {
            SocialFeatures.AuthenticateUser();
        }
    }

    void Update () {

        if (Input.GetKeyDown(KeyCode.Escape)) {

            // Escape resumes when paused. Otherwise it pauses at once through OnApplicationPause,
            // which sets the final panel positions without the slide.
            if (gamePaused) {
                Continue();
            } else {
                OnApplicationPause(true);
            }
        }
    }

    /// <summary>
    /// Unity also calls this when the application is sent to the background or returns. On false it
    /// only clears gamePaused; restoring time and the panels is left to Continue and PauseOut.
    /// </summary>
    void OnApplicationPause(bool pauseStatus) {

        if (pauseMenu == null || TargetScript.isGameFinished) {
            return;
        }

        gamePaused = pauseStatus;

        if(pauseStatus) {

            // Gameplay is paused:
            menuElapsedTimeText.text = Time.timeSinceLevelLoad.ToString("0.0") + "s";
            // The elapsed time above is shown with one decimal, so 12.345 becomes 12.3s. timeScale
            // 0 then freezes all scaled time.
            Time.timeScale = 0;
            touchObj.SetActive(false);
            dottedLine.color = defDotColor;
            // Both panels are set to their final pause positions, so a pause from Escape or the
            // system looks the same as one reached through PauseIn.
            pauseMenu.anchoredPosition = new Vector3(0, -pauseMenu.sizeDelta.y / 2, 0);
            fingerSelect.anchoredPosition = new Vector3(0, fingerSelect.sizeDelta.y / 2 + 20, 0);
            menuElapsedTimeText.enabled = true;

            GameObject HintButton;

            if ((HintButton = GameObject.Find("Sure")) != null && Hint.hintButtonIsShown) {

                RectTransform buttonRect = HintButton.GetComponent<RectTransform>();
                // x 1000 moves the hint button off screen while keeping its height.
                buttonRect.anchoredPosition = new Vector2(1000, buttonRect.anchoredPosition.y);
            }

            if (!LevelPrefs.Paid && LevelPrefs.bannView != null) {
                LevelPrefs.bannView.Show();
            }
        }
    }
}
