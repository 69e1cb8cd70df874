/*
 * Runs the main menu. Awake caches the camera and the GameSound components, applies stored sound
 * and music choices after 0.1 s, and allows the starting tap after 0.4 s. Start colours the sound
 * and music buttons and applies a saved light or dark theme. SwitchColor recolours the scene and
 * starts or stops BackgroundEffect, which pulses the camera background in light mode. The Settings
 * and Info panels share infoOpen and lastAnimObj. When no panel is open, a tap runs Fade, which
 * zooms the camera in and loads a scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Advertisements;

/// <summary>
/// Main menu events
/// </summary>
public class Menu : MonoBehaviour {

    [SerializeField] Text title;
    [SerializeField] GameObject tapInfo;
    [SerializeField] Animator circleAnimator;
    [SerializeField] Image soundButton, musicButton, hapticButton;
    [SerializeField] GameObject tryMe;

    [SerializeField] float backgroundEffectSpeed = -1;
    [SerializeField] int backgroundEffectLength = 150;
    [SerializeField] AudioClip buttonSound;

    Camera mCam;
    Transform mCamTF;
    Sound soundScript;
    LevelFade lvFade;
    AudioSource openingSource;
    GameObject iconOpenedObject;

    float fadeSpeed = 0.01f;
    float backEffOffset = 0.0018f;
    float aspectRatioValue = 5.38f;
    int backEffCount;

    bool ready;
    bool infoOpen;

    Vector3 targetCirclePos;
    Vector3 infoObjDefPos;
    Vector3 targetCircleDefScale;
    GameObject infoObject;

    Color circle1DefColor;
    Color circle2DefColor;
    Color iconDefColor;

    Animation lastAnimObj;

    void Awake() {

        Application.targetFrameRate = 60;

        // With the default speed of -1 this gives -0.0018 per step.
        backEffOffset *= backgroundEffectSpeed;

        soundScript = GameObject.Find("GameSound").GetComponent<Sound>();
        openingSource = GameObject.Find("GameSound").GetComponent<AudioSource>();

        tapInfo.SetActive(false);

        mCam = Camera.main;
        mCamTF = mCam.transform;
        lvFade = GetComponent<LevelFade>();

        // Load user sound and color options, make game ready.
        Invoke("LoadSettings", 0.1f);
        // Until MakeReady runs, ready is false and TapToBegin ignores taps that would start the
        // level.
        Invoke("MakeReady", 0.4f);
    }

    void Start() {

        // White means on and grey means off, both at alpha 180; SoundOnOff and MusicOnOff use the
        // same pair.
        if (Sound.IsOn()) {
            soundButton.color = new Color32(255, 255, 255, 180);
        } else {
            soundButton.color = new Color32(100, 100, 100, 180);
        }

        if (soundScript.IsMusicOn()) {
            musicButton.color = new Color32(255, 255, 255, 180);
        } else {
            musicButton.color = new Color32(100, 100, 100, 180);
        }

        aspectRatioValue *= (float)Screen.height / Screen.width;
        aspectRatioValue /= 1.7786666f;

        if (LevelPrefs.bannView != null)
        {
            LevelPrefs.bannView.Hide();
        }

        // Without a saved Dark key the scene keeps its own colours and no background effect is
        // started. The try-me hint stays shown until the player switches colour.
        if (PlayerPrefs.HasKey("Dark")) {

            LevelPrefs.darkMode = PlayerPrefs.GetInt("Dark") == 1;
            SwitchColor();
        }
        else
        {
            tryMe.SetActive(true);
        }
    }

    void LoadSettings() {

        // A stored -1 turns the channel off. GetInt returns 0 for a missing key, so a first launch
        // keeps the current state. Going through SoundOnOff and MusicOnOff also updates the button
        // colours.
        if (PlayerPrefs.GetInt("Sound") == -1)
        {
            if (Sound.IsOn())
            {
                SoundOnOff();
            }
        }

        if (PlayerPrefs.GetInt("Music") == -1)
        {
            if (soundScript.IsMusicOn())
            {
                MusicOnOff();
            }
        }
    }

    void MakeReady() {

        tapInfo.SetActive(true);
        ready = true;
    }

    void SwitchColor() {

        Color32 backgroundCol, sidesCol, titleCol, fillColorCol;
        SpriteRenderer circleShadow = GameObject.Find("circle_shadow").GetComponent<SpriteRenderer>();
        circleShadow.gameObject.SetActive(false);
        tryMe.SetActive(false);

        if (LevelPrefs.darkMode) {

            // The string form matches the string StartCoroutine below, so it stops the running
            // pulse and leaves the dark background fixed.
            StopCoroutine("BackgroundEffect");

            backgroundCol = new Color32(40, 40, 46, 255);
            sidesCol = new Color32(40, 42, 46, 255);
            titleCol = new Color32(237, 237, 237, 255);
            fillColorCol = new Color32(255, 255, 255, 35);

        } else {

            backgroundCol = new Color32(237, 237, 237, 255);
            sidesCol = new Color32(237, 237, 237, 255);
            titleCol = new Color32(56, 56, 56, 255);

            // The effect starts over from the base colour, as on its first run.
            backEffCount = 0;
            // Abs makes the first leg always brighten, whatever sign Awake gave the offset.
            backEffOffset = Mathf.Abs(backEffOffset);
            StartCoroutine("BackgroundEffect");
            fillColorCol = new Color32(255, 255, 255, 55);
        }

        mCam.backgroundColor = backgroundCol;
        // sharedMaterial changes the material itself, so every renderer sharing it takes the new
        // colour.
        GameObject.Find("Sides").transform.GetChild(0).GetComponent<MeshRenderer>().sharedMaterial.color = sidesCol;
        circleShadow.color = fillColorCol;
        circleShadow.gameObject.SetActive(true);

        title.color = titleCol;
        tapInfo.GetComponent<Text>().color = titleCol;
    }

    public void TapToBegin() {

        // A tap while a panel is open only closes it; lastAnimObj.Play() replays the default clip
        // of the animation that opened it.
        if (infoOpen) {

            circleAnimator.SetTrigger("goBig");
            lastAnimObj.Play();
            infoOpen = false;

        } else if (ready) {

            if (Sound.IsOn()) {
                openingSource.Play();
            }

            // Fade clears ready at once, so further taps during the zoom do nothing.
            StartCoroutine("Fade");
        }
    }

    public void Settings(Animation anim) {

        if (Sound.IsOn()) {
            AudioSource.PlayClipAtPoint(buttonSound, Vector3.zero, 0.25f);
        }

        // Pressing either Settings or Info while any panel is open closes the one stored in
        // lastAnimObj, not the one passed in.
        if (!infoOpen) {

            lastAnimObj = anim;
            circleAnimator.SetTrigger("goSmall");
            anim.Play("SettingsOpen");
            infoOpen = true;
        } else {

            circleAnimator.SetTrigger("goBig");
            lastAnimObj.Play();
            infoOpen = false;
        }
    }

    public void Info(Animation anim) {

        if (Sound.IsOn()) {
            AudioSource.PlayClipAtPoint(buttonSound, Vector3.zero, 0.25f);
        }

        if (!infoOpen) {

            lastAnimObj = anim;
            circleAnimator.SetTrigger("goSmall");
            anim.Play("InfoOpen");
            infoOpen = true;
        } else {

            circleAnimator.SetTrigger("goBig");
            lastAnimObj.Play();
            infoOpen = false;
        }
    }

    public void SoundOnOff() {

        if (Sound.IsOn()) {

            soundButton.color = new Color32(100, 100, 100, 180);
            soundScript.SoundOff();
        } else {

            soundButton.color = new Color32(255, 255, 255, 180);
            soundScript.SoundOn();
        }
    }

    public void MusicOnOff() {

        // Toggled first and then read back, so the colour matches the new state.
        soundScript.MusicOnOff();

        if (soundScript.IsMusicOn()) {
            musicButton.color = new Color32(255, 255, 255, 180);
        } else {
            musicButton.color = new Color32(100, 100, 100, 180);
        }
    }

    public void HapticOnOff() {
    }

    public void OneFingerEnable(bool enabled) {

        if(enabled) {

            LevelPrefs.TwoFingerEnable();
        } else {

            LevelPrefs.OneFingerEnable();
        }
    }

    public void OpenLink(string s) {

        talralixad.showOtherInsert();
    }

    public void SwitchColorButton(Image img) {

        if (Sound.IsOn()) {
            AudioSource.PlayClipAtPoint(buttonSound, Vector3.zero, 0.25f);
        }

        // The choice is saved at once; the recolour follows 0.09 s later through Invoke.
        LevelPrefs.darkMode = !LevelPrefs.darkMode;
        PlayerPrefs.SetInt("Dark", LevelPrefs.darkMode ? 1 : 0);
        Invoke("SwitchColor", 0.09f);
    }

    /// <summary>
    /// Every 0.01 s this adds backEffOffset to each colour channel, and after
    /// backgroundEffectLength steps the sign flips. With 150 steps of 0.0018, the background rises
    /// by 0.27 per channel and then falls back. If the length is 0 or negative, the count never
    /// matches it and the colour drifts without reversing.
    /// </summary>
    IEnumerator BackgroundEffect() {

        while(true) {

            mCam.backgroundColor += new Color(backEffOffset, backEffOffset, backEffOffset);

            backEffCount++;

            if (backEffCount == backgroundEffectLength) {

                backEffCount = 0;
                backEffOffset *= -1;
            }

            yield return new WaitForSeconds(0.01f);
        }
    }

    IEnumerator Fade()
    {
        ready = false;

        lvFade.BeginLevelFade(1);
        GameObject.Find("Sides").SetActive(false);

        // Each step shrinks the view by fadeSpeed, which grows by 0.005 per step (0.01, 0.015,
        // 0.02 and so on), so the zoom speeds up while the camera drops 0.05 per step.
        while (mCam.orthographicSize > 0.2f) {
            mCam.orthographicSize -= fadeSpeed;
            mCamTF.position -= new Vector3(0, 0.05f, 0);
            fadeSpeed += 0.005f;
            yield return new WaitForSeconds(0.01f);
        }


        if(LevelPrefs.LevelStatus[1] == 255) {

            SceneManager.LoadScene(2);
            yield return null;
            
        }


        SceneManager.LoadScene(1);

    }

    void Update() {

        if (Input.GetKeyDown(KeyCode.Escape)) {

            // Back closes an open panel first and quits the application only when none is open.
            if (infoOpen) {

                circleAnimator.SetTrigger("goBig");
                lastAnimObj.Play();
                infoOpen = false;
            }
            else {
                Application.Quit();
            }
        }
    }
}
