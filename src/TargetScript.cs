/*
 * Detects when the level's goal is met and runs the end-of-level sequence. Awake caches UI pieces
 * under Canvas, writes the star time limits into the pause and end panels, gathers the required
 * blocks and resets the static target counters. A trigger entry then warns about required blocks
 * still active, completes the level for an object tagged requiredTag, or tells the active touch
 * controller to restore the level. Completion can also come from SetInput once enough registered
 * targets report in. CompleteLevel shows the end screen, awards 0 to 3 stars by elapsed time, and
 * queues saving, analytics, hint removal and achievement checks as staggered Invokes.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

[RequireComponent(typeof(AudioSource))]
public class TargetScript : MonoBehaviour
{
    private float volume = 1;
    [SerializeField]
    public string requiredTag;
    [SerializeField]
    private float threeStarTime, twoStarTime, oneStarTime;
    [SerializeField]
    private bool resetBall;
    private AudioClip basketSound;
    private Transform canvas;
    private GameObject touchObj;
    private Collider2D coll2D;
    private int nextLevel;
    private float elapsedTime;
    private Image starMid, starLeft, starRight;
    private Animation starMidAnim, starLeftAnim, starRightAnim;
    [HideInInspector]
    public static bool isGameFinished;
    private GameObject levelEnd, pause, finger;
    private Text threeStar, twoStar, oneStar, timeElapsedText, totalPoint;
    private Transform requiredBlockTransform;
    private Collider2D[] requiredBlockColliders;
    private Block[] requiredBlocks;
    private AudioSource audioSource;
    private bool checkBlock;
    /// <summary>
    /// Stars gained over the previous best. SaveStatus sets it and AchievementCheck reads it; it
    /// stays 0 when no new stars were earned.
    /// </summary>
    private int starAchievementCheck;
    private TouchControl touchCont;
    private OneFingerTouchControl oneFingerTouchCont;
    private BallCollisionSound freeBall;
    private Collider2D lastHit;
    private RectTransform rtl, rtr, rtm;
    /// <summary>
    /// Static counters shared by every target in the scene: requiredTargetInput grows by one per
    /// RegisterTarget call and currentTargetInput by one per accepted SetInput. Awake resets them
    /// because statics survive scene loads.
    /// </summary>
    public static int requiredTargetInput, currentTargetInput;
    public static bool firstTargetReady;

    private void Awake()
    {
        // Resets static values carried over from a previous level and takes the hint time from the
        // three-star limit.
        Block.Order = 0;
        Hint.hintTime = threeStarTime;
        touchObj = GameObject.Find("Touch Control").gameObject;
        canvas = GameObject.Find("Canvas").transform;
        coll2D = GetComponent<Collider2D>();

        starMid = GameObject.Find("StarMid").GetComponent<Image>();
        starLeft = GameObject.Find("StarLft").GetComponent<Image>();
        starRight = GameObject.Find("StarRgt").GetComponent<Image>();
        starMidAnim = starMid.gameObject.GetComponent<Animation>();
        starLeftAnim = starLeft.gameObject.GetComponent<Animation>();
        starRightAnim = starRight.gameObject.GetComponent<Animation>();
        starLeft.enabled = false;
        starMid.enabled = false;
        starRight.enabled = false;

        levelEnd = canvas.FindChild("End").gameObject;
        Transform endTransform = levelEnd.transform.FindChild("Image");
        timeElapsedText = endTransform.FindChild("TimeElapsedEnd").GetComponent<Text>();
        totalPoint = endTransform.FindChild("TotalPointText").GetComponent<Text>();
        pause = canvas.FindChild("PauseMenu").gameObject;
        finger = canvas.FindChild("FingerSelect").gameObject;

        // Both star-check panels, in the pause menu and on the end screen, show the same limits.
        // The three Text fields are reused, so after Awake they point at the end screen's copies.
        Transform threeStarCheckPanel = pause.transform.FindChild("StarCheck");
        threeStar = threeStarCheckPanel.FindChild("ThreeStar").GetComponent<Text>();
        twoStar = threeStarCheckPanel.FindChild("TwoStar").GetComponent<Text>();
        oneStar = threeStarCheckPanel.FindChild("OneStar").GetComponent<Text>();
        threeStar.text = "< " + threeStarTime + "s";
        twoStar.text = "< " + twoStarTime + "s";
        oneStar.text = "< " + oneStarTime + "s";

        threeStarCheckPanel = canvas.FindChild("End").FindChild("Image").FindChild("StarCheck");
        threeStar = threeStarCheckPanel.FindChild("ThreeStar").GetComponent<Text>();
        twoStar = threeStarCheckPanel.FindChild("TwoStar").GetComponent<Text>();
        oneStar = threeStarCheckPanel.FindChild("OneStar").GetComponent<Text>();
        threeStar.text = "< " + threeStarTime + "s";
        twoStar.text = "< " + twoStarTime + "s";
        oneStar.text = "< " + oneStarTime + "s";

        // Required blocks are the children of an object named "Required". A child without its own
        // Collider2D is a wrapper, and its first child supplies both the collider and the Block.
        // With no such object checkBlock stays false and the check is skipped.
        requiredBlockTransform = GameObject.Find("Required") == null ? null : GameObject.Find("Required").transform;
        if (requiredBlockTransform != null)
        {
            requiredBlockColliders = new Collider2D[requiredBlockTransform.childCount];
            requiredBlocks = new Block[requiredBlockColliders.Length];
            for (int i = 0; i < requiredBlockColliders.Length; i++)
            {
                Transform tr = requiredBlockTransform.GetChild(i);
                requiredBlockColliders[i] = tr.GetComponent<Collider2D>();
                if (requiredBlockColliders[i] == null)
                {
                    requiredBlockColliders[i] = tr.GetChild(0).GetComponent<Collider2D>();
                    requiredBlocks[i] = tr.GetChild(0).GetComponent<Block>();

                }
                else
                {
                    requiredBlocks[i] = tr.GetComponent<Block>();
                }
                
            }
            checkBlock = true;
        }

        audioSource = GetComponent<AudioSource>();
        audioSource.playOnAwake = false;
        basketSound = audioSource.clip;

        if (GameObject.Find("GameSound") != null && !Sound.IsOn())
            volume = 0f;

        requiredTargetInput = 0;
        currentTargetInput = 0;
        firstTargetReady = false;
    }

    private void Start()
    {
        touchCont = touchObj.GetComponent<TouchControl>();
        oneFingerTouchCont = touchObj.GetComponent<OneFingerTouchControl>();
        // freeBall is looked up only when resetBall is set, and CheckBlocks uses it only under the
        // same flag.
        if (resetBall)
            freeBall = GameObject.Find("Free Ball").GetComponent<BallCollisionSound>();
        rtl = starLeft.gameObject.GetComponent<RectTransform>();
        rtr = starRight.gameObject.GetComponent<RectTransform>();
        rtm = starMid.gameObject.GetComponent<RectTransform>();
        if(LevelPrefs.bannView != null)
        {
            LevelPrefs.bannView.Hide();
        }
    }
        
    /// <summary>
    /// Returns true as soon as any required block's collider is still enabled, after flashing every
    /// active required block and, with resetBall, restoring the free ball. It returns false when
    /// there are no required blocks or all their colliders are disabled.
    /// </summary>
    private bool CheckBlocks()
    {
        if(checkBlock)
        {
            for (int i = 0; i < requiredBlockColliders.Length; i++)
            {
                if (requiredBlockColliders[i].enabled)
                {
                    WarningBlocks();
                    if(resetBall)
                    {
                        freeBall.Restore();
                    }
                    return true;
                }
            }
        }
        return false;
    }

    private void WarningBlocks()
    {
        for (int i = 0; i < requiredBlockColliders.Length; i++)
        {
            if (requiredBlocks[i].isActiveAndEnabled)
                requiredBlocks[i].Warn();
        }
    }
    
    /// <summary>
    /// The required-block check runs before the tag test, so even the right object cannot finish
    /// the level while a required block remains. Any other object makes the touch controller in use
    /// restore the level: the one-finger controller when that mode is on and present, otherwise the
    /// two-finger one.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D other)
    {
        if(CheckBlocks())
        {
            return;
        }
        if (other.CompareTag(requiredTag))
        {
            CompleteLevel(other);
        }
        else
        {
            if (LevelPrefs.OneFingerEnabled && oneFingerTouchCont != null)
                oneFingerTouchCont.MakeSapanGreatAgain();
            else
                touchCont.MakeSapanGreatAgain();
        }
    }

    public void RegisterTarget()
    {
        requiredTargetInput++;
    }

    /// <summary>
    /// Ignored once this target's collider is disabled, which CompleteLevel does. With two
    /// registered targets, for example, two SetInput calls complete the level only if a required
    /// object has already reached CompleteLevel and set firstTargetReady; otherwise the next such
    /// trigger entry completes it.
    /// </summary>
    public void SetInput()
    {
        if (!coll2D.enabled)
            return;
        currentTargetInput++;
        if (currentTargetInput >= requiredTargetInput && firstTargetReady)
        {
            CompleteLevel(null);
        }
    }

    /// <summary>
    /// Sets firstTargetReady before checking the counters, so an early arrival is remembered even
    /// when the method returns without finishing. With no registered targets both counters are 0
    /// and the check passes at once.
    /// </summary>
    private void CompleteLevel(Collider2D other)
    {
        firstTargetReady = true;
        if (currentTargetInput < requiredTargetInput)
            return;

        if (basketSound != null)
            audioSource.PlayOneShot(basketSound, 0.15f * volume);
        
        // Time.timeSinceLevelLoad is the score time, so the rating counts from scene load rather
        // than from the first shot.
        elapsedTime = Time.timeSinceLevelLoad;
        canvas.GetComponent<Canvas>().enabled = true;
        touchObj.SetActive(false);
        levelEnd.SetActive(true);
        pause.SetActive(false);
        finger.SetActive(false);
        timeElapsedText.text = (elapsedTime).ToString("0.0") + "s";
        isGameFinished = true;
        if (LevelPrefs.OneFingerEnabled)
        {
            if (oneFingerTouchCont != null)
            {
                oneFingerTouchCont.touchAreaWarning.SetActive(false);
                oneFingerTouchCont.dottedLine.color = oneFingerTouchCont.defDottedLineColor;
            }
            
        }
        else
        {
            touchCont.touchAreaWarning.SetActive(false);
            touchCont.dottedLine.color = touchCont.defDottedLineColor;
        }
        // other is null when SetInput triggers completion; a real arrival gets drag 0.7 on its
        // Rigidbody2D.
        if (other != null)
            other.GetComponent<Rigidbody2D>().drag = 0.7f;

        // nextLevel is the scene's build index minus CurrentLevel.prevSceneCount. SaveStatus uses
        // nextLevel - 1 to index this level's code and nextLevel to index the following one.
        nextLevel = SceneManager.GetActiveScene().buildIndex - CurrentLevel.prevSceneCount;

        // Limits are inclusive and tested from tightest to loosest. With limits 10, 20 and 30, a
        // 15 s run misses the first and earns two stars, and a run over 30 s earns none. The
        // two-star and one-star results move and resize the star images so they sit symmetric
        // about x 0.
        if (elapsedTime <= threeStarTime)
        {
            LevelPrefs.starsEarned = 3;
            StarLeftPlay();
            Invoke("StarRightPlay", 0.3f);
            Invoke("StarMidPlay", 0.6f);
        }
        else if (elapsedTime <= twoStarTime)
        {
            rtl.localPosition = new Vector3(-40, 284, 0);
            rtr.localPosition = new Vector3(40, 284, 0);
            StarLeftPlay();
            Invoke("StarRightPlay", 0.3f);
            LevelPrefs.starsEarned = 2;
        }
        else if (elapsedTime <= oneStarTime)
        {
            rtm.sizeDelta = new Vector2(70, 70);
            rtm.localPosition = new Vector3(0, 284, 0);
            StarMidPlay();
            LevelPrefs.starsEarned = 1;
        }
        else
        {
            LevelPrefs.starsEarned = 0;
        }
        // Disabling the collider stops further trigger entries and makes SetInput ignore later
        // calls.
        coll2D.enabled = false;

        // The delays fix the order: SaveStatus must run before AchievementCheck, which reads
        // starAchievementCheck and LevelSelectionScript.point after SaveStatus updates them. The
        // methods are called by name, so a rename compiles but breaks the call.
        Invoke("SaveStatus", 0.01f);
        Invoke("SendAnalytics", 0.02f);
        Invoke("DisableHint", 0.03f);
        Invoke("AchievementCheck", 0.04f);
    }

    /// <summary>
    /// Hides whichever of the HintCircular or HintArrow children is active, checking HintCircular
    /// first, and always hides a Sure child if one exists.
    /// </summary>
    private void DisableHint()
    {
        Transform canvas = GameObject.Find("Canvas").transform;
        Transform tempPivot;
        GameObject tempObj;
        if ((tempPivot = canvas.FindChild("HintCircular")) != null && (tempObj = tempPivot.gameObject).activeSelf)
        {
            tempObj.SetActive(false);
        }
        else if ((tempPivot = canvas.FindChild("HintArrow")) != null && (tempObj = tempPivot.gameObject).activeSelf)
        {
            tempObj.SetActive(false);
        }
        if((tempPivot = canvas.FindChild("Sure")) != null)
        {
            tempObj = tempPivot.gameObject;
            tempObj.SetActive(false);
        }
    }

    /// <summary>
    /// The first achievement goes to any completion outside one-finger mode, and the next depends
    /// on the exact value of nextLevel. Stars are added to the total only when new ones were
    /// earned. The star and point checks are else-if chains, so each call sends only the highest
    /// threshold reached.
    /// </summary>
    private void AchievementCheck()
    {
        if (!LevelPrefs.OneFingerEnabled)
        {
            SocialFeatures.SetAchievement("ACHIEVEMENT_ID_01");
        }
        switch (nextLevel)
        {
            case 104:
                SocialFeatures.SetAchievement("ACHIEVEMENT_ID_02");
                break;
            case 156:
                SocialFeatures.SetAchievement("ACHIEVEMENT_ID_03");
                break;
            case 192:
                SocialFeatures.SetAchievement("ACHIEVEMENT_ID_04");
                break;
            case 200:
                SocialFeatures.SetAchievement("ACHIEVEMENT_ID_05");
                break;
            default:
                break;
        }

        if(starAchievementCheck != 0)
        {
            LevelSelectionScript.starCount += starAchievementCheck;
            if (LevelSelectionScript.starCount >= 600)
            {
                SocialFeatures.SetAchievement("ACHIEVEMENT_ID_06");
            }
            else if (LevelSelectionScript.starCount >= 500)
            {
                SocialFeatures.SetAchievement("ACHIEVEMENT_ID_07");
            }
            else if(LevelSelectionScript.starCount >= 300)
            {
                SocialFeatures.SetAchievement("ACHIEVEMENT_ID_08");
            }
        }

        if(LevelSelectionScript.point >= 100000)
        {
            SocialFeatures.SetAchievement("ACHIEVEMENT_ID_09");
        }
        else if (LevelSelectionScript.point >= 50000)
        {
            SocialFeatures.SetAchievement("ACHIEVEMENT_ID_10");
        }
    }

    /// <summary>
    /// Updates saved progress for the level at LevelCodes[nextLevel - 1]. The star count only
    /// rises, and the point total changes only by the difference from the stored best.
    /// </summary>
    private void SaveStatus()
    {
        int theLevelCode = LevelPrefs.LevelCodes[nextLevel - 1];
        int prevStatus = LevelPrefs.LevelStatus[theLevelCode];

        if (LevelPrefs.starsEarned > LevelPrefs.LevelStatus[theLevelCode])
        {
            starAchievementCheck = LevelPrefs.starsEarned - LevelPrefs.LevelStatus[theLevelCode];
            LevelPrefs.LevelStatus[theLevelCode] = LevelPrefs.starsEarned;
        }

        // A faster time replaces the stored one. If the stored time is exactly 1000000, base
        // points plus star points minus the time are added. Otherwise the old run's star points
        // minus its time are taken back and the new ones added. For example, with starPoint S,
        // stars going from 1 to 3 and time from 20 s to 12 s, point grows by -(S - 20) + 3S - 12 =
        // 2S + 8.
        if (elapsedTime < LevelPrefs.LevelElapsedTime[theLevelCode])
        {
            if (LevelPrefs.LevelElapsedTime[theLevelCode] == 1000000)
            {
                LevelSelectionScript.point += LevelSelectionScript.basePoint + LevelSelectionScript.starPoint * LevelPrefs.LevelStatus[theLevelCode] - elapsedTime;
            }
            else
            {
                float oldPoints = LevelSelectionScript.starPoint * prevStatus - LevelPrefs.LevelElapsedTime[theLevelCode];
                LevelSelectionScript.point += -oldPoints + LevelSelectionScript.starPoint * LevelPrefs.LevelStatus[theLevelCode] - elapsedTime;
            }

            // The leaderboard receives the total times 100, rounded: 1234.567 points posts 123457.
            SocialFeatures.PostScoreOnLeaderBoard((long)Mathf.Round(LevelSelectionScript.point * 100f));
            
            LevelPrefs.LevelElapsedTime[theLevelCode] = elapsedTime;
        }
        else
        {
            // More stars in a slower run: only the new star points are added.
            LevelSelectionScript.point += LevelSelectionScript.starPoint * (LevelPrefs.LevelStatus[theLevelCode] - prevStatus);
        }
        // An entry of 255 for the following level is set to 0, except when nextLevel equals the
        // build scene count minus 11.
        if (LevelPrefs.LevelStatus[LevelPrefs.LevelCodes[nextLevel]] == 255 && nextLevel != SceneManager.sceneCountInBuildSettings - 11)
            LevelPrefs.LevelStatus[LevelPrefs.LevelCodes[nextLevel]] = 0;
        // LevelStatus is saved as Base64 text. Elapsed times are saved as comma-separated values
        // written with the invariant culture, so the decimal separator is always a dot.
        PlayerPrefs.SetString("LevelStatus", Convert.ToBase64String(LevelPrefs.LevelStatus));

        PlayerPrefs.SetString("LevelElapsedTime", string.Join(",", LevelPrefs.LevelElapsedTime.Select(x => x.ToString(System.Globalization.CultureInfo.InvariantCulture)).ToArray()));
        
        totalPoint.text = LevelSelectionScript.point.ToString("0.00");
    }
    /// <summary>
    /// Sends a pass event on every completion and one extra event when nextLevel is 64, 128 or 132.
    /// </summary>
    private void SendAnalytics()
    {
        UnityEngine.Analytics.Analytics.CustomEvent("LevelPassed_Android");
        if (nextLevel == 64)
        {
            UnityEngine.Analytics.Analytics.CustomEvent("Completed_Half_Android");
        }
        else if (nextLevel == 128)
        {
            UnityEngine.Analytics.Analytics.CustomEvent("Completed_All_Android");
        }
        else if (nextLevel == 132)
        {
            UnityEngine.Analytics.Analytics.CustomEvent("Completed_Secrets_Android");
        }
    }

    /// <summary>
    /// Shows the star image, restarts its animation alone and plays its own AudioSource 0.65 s
    /// later. The source's volume is multiplied by volume, so a muted game sets it to 0.
    /// </summary>
    private void StarLeftPlay()
    {
        starLeft.enabled = true;
        starLeftAnim.Play(PlayMode.StopAll);
        AudioSource starSound = starLeft.transform.GetComponent<AudioSource>();
        starSound.volume *= volume;
        starSound.PlayDelayed(0.65f);
    }
    /// <summary>
    /// Same steps for the right star; CompleteLevel reaches it through Invoke for the staggered
    /// reveal.
    /// </summary>
    private void StarRightPlay()
    {
        starRight.enabled = true;
        starRightAnim.Play(PlayMode.StopAll);
        AudioSource starSound = starRight.transform.GetComponent<AudioSource>();
        starSound.volume *= volume;
        starSound.PlayDelayed(0.65f);

    }
    /// <summary>
    /// Same steps for the middle star, played directly for one star or by Invoke as the third of
    /// three.
    /// </summary>
    private void StarMidPlay()
    {
        starMid.enabled = true;
        starMidAnim.Play(PlayMode.StopAll);
        AudioSource starSound = starMid.transform.GetComponent<AudioSource>();
        starSound.volume *= volume;
        starSound.PlayDelayed(0.65f);

    }
}
