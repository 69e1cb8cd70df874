/*
 * Runs the two-finger slingshot each frame from Input.touches: a finger 0 touch that begins or
 * slides onto the object tagged Touch anchors the slingshot, and finger 1 then drags the ball
 * along with the band and aim line. Lifting finger 1 makes the ball dynamic and gives it an
 * impulse; 0.1 s later the static ballReleased turns true, and 0.2 s after that the ball's
 * collider stops being a trigger. Awake hands the scene's values to OneFingerTouchControl and
 * enables only the control for the saved mode, and each new grab resets the required blocks and
 * any balls tagged OtherBall. Finger 0 touches outside the area show a warning or, after a steep
 * downward swipe, ask NextLevel to pause when the finger lifts.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// The two-finger slingshot: finger 0 holds the slingshot on the Touch area and finger 1 pulls the
/// ball; lifting finger 1 launches it. It holds the scene's slingshot values and hands them on to
/// OneFingerTouchControl, and runs only in two-finger mode.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class TouchControl : MonoBehaviour
{
    /// <summary>
    /// Static, so it holds one value shared by every instance and keeps it across scene loads; a
    /// pull or a hidden ball sets it false, and it turns true 0.1 s after a shot.
    /// </summary>
    public static bool ballReleased;

    /// <summary>
    /// Either 1 or 0, taken from the sound setting when GameSound exists; it scales both the tick
    /// sounds and the release sound.
    /// </summary>
    private float volume = 1;
    private SpriteRenderer spriteRenderer;
    private LineRenderer lineRenderer, childLineRenderer;
    private Transform ballTf;
    private Rigidbody2D ballRb;
    private AudioSource audioSource;
    private TrailRenderer trailRenderer;
    private BallCollisionSound bcs;
    private Touch[] touch;

    [SerializeField]
    private GameObject ball;
    public SpriteRenderer dottedLine;
    public GameObject touchAreaWarning;

    /// <summary>
    /// Impulse per world unit of pull; at 3, pulling one unit gives an impulse of 3.
    /// </summary>
    [SerializeField]
    private float ballForce = 3;
    [SerializeField]
    private AudioClip releaseSound;
    /// <summary>
    /// The AudioSource's own clip, used for the ticks while pulling; releaseSound plays only on a
    /// shot.
    /// </summary>
    private AudioClip sound;
    [HideInInspector]
    public Color defDottedLineColor;

    [SerializeField]
    private Transform requiredBlocksTransform;
    /// <summary>
    /// moved is true once finger 1 has pulled since the grab, and a shot needs it. sapanIsGreat
    /// turns false after a pull ends so the next pull resets the blocks again. sapanCanBeGreat
    /// means required blocks exist. correctTouch means finger 0 holds the slingshot.
    /// </summary>
    private bool moved, soundPlaying, sapanIsGreat = true, sapanCanBeGreat, correctTouch;
    /// <summary>
    /// lineBeginPos is the slingshot anchor and lineEndPos the pulled ball's point at z -4;
    /// lineDifference is the pull vector at the last tick.
    /// </summary>
    private Vector3 touchForcePosition, lineBeginPos, lineEndPos, lineDifference;
    private Vector2 hitPosition;
    private Block[] requiredBlocks;
    private LayerMask defLayer;
    private RaycastHit2D touchHit, targetHit;
    private NextLevel levelControl;
    private CircleCollider2D cCollider;
    /// <summary>
    /// Set by a steep downward swipe of finger 0 outside the grab area; it is checked when that
    /// finger lifts.
    /// </summary>
    private bool doPause;

    private void Awake()
    {
        bcs = ball.GetComponent<BallCollisionSound>();

        // This runs in Awake so OneFingerTouchControl has these values before any Start in the
        // scene.
        OneFingerTouchControl oneFinger = GetComponent<OneFingerTouchControl>();
        oneFinger.ball = ball;
        oneFinger.dottedLine = dottedLine;
        oneFinger.touchAreaWarning = touchAreaWarning;
        oneFinger.ballForce = ballForce;
        oneFinger.releaseSound = releaseSound;
        oneFinger.requiredBlocksTransform = requiredBlocksTransform;
        oneFinger.bcs = bcs;

        // Only the control of the saved finger mode runs; OneFingerEnabler swaps them later.
        enabled = !LevelPrefs.OneFingerEnabled;
        oneFinger.enabled = LevelPrefs.OneFingerEnabled;
    }

    private void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        lineRenderer = GetComponent<LineRenderer>();
        // Child 0 must be the aim line's LineRenderer; the band is this object's own LineRenderer.
        childLineRenderer = transform.GetChild(0).GetComponent<LineRenderer>();
        trailRenderer = ball.GetComponent<TrailRenderer>();

        levelControl = GameObject.Find("Canvas").GetComponent<NextLevel>();

        ballTf = ball.transform;

        ballRb = ball.GetComponent<Rigidbody2D>();
        cCollider = ball.GetComponent<CircleCollider2D>();

        audioSource = GetComponent<AudioSource>();
        audioSource.playOnAwake = false;

        // A one-bit mask for the Default layer, layer 0, which gives the value 1; the aim raycast
        // sees only that layer.
        defLayer = 1 << LayerMask.NameToLayer("Default");

        sound = audioSource.clip;

        if (GameObject.Find("GameSound") != null && !Sound.IsOn())
            volume = 0f;

        defDottedLineColor = dottedLine.color;

        if (requiredBlocksTransform != null)
        {
            sapanCanBeGreat = true;
            // The array length follows the child count; a child without a Block on itself is
            // looked up one level down.
            requiredBlocks = new Block[requiredBlocksTransform.childCount];
            for (int i = 0; i < requiredBlocks.Length; i++)
            {
                requiredBlocks[i] = requiredBlocksTransform.GetChild(i).GetComponent<Block>();
                if (requiredBlocks[i] == null)
                {
                    requiredBlocks[i] = requiredBlocksTransform.GetChild(i).GetChild(0).GetComponent<Block>();
                }
            }
        }
    }

    private IEnumerator SapanSound()
    {
        soundPlaying = true;
        float lastDistance = 0;
        float distance;
        // A tick plays while the pull keeps changing by more than 0.5 units; faster pulls tick
        // faster, between 0.01 and 0.2 s apart.
        while ((distance = Vector3.Distance(lineEndPos - lineBeginPos, lineDifference)) > 0.5f)
        {
            lineDifference = lineEndPos - lineBeginPos;
            audioSource.PlayOneShot(sound, Random.Range(0.3f, 0.6f) * volume);
            // x is how much the distance changed since the last tick. If it changed by 2, the wait
            // is 0.1 s; by 0.5, 0.4 s is clamped down to 0.2 s; by 0, the float division gives
            // infinity, also clamped to 0.2 s.
            float x = Mathf.Abs(lastDistance - distance);
            lastDistance = distance;
            yield return new WaitForSeconds(Mathf.Clamp(0.2f / x, 0.01f, 0.2f));
        }
        // Clearing the flag lets the next Pull start the coroutine again.
        soundPlaying = false;
    }

    private void TouchBeganOnCorrectTouch()
    {
        // The slingshot jumps to the touch point, and the band starts there.
        transform.position = new Vector2(hitPosition.x, hitPosition.y);
        spriteRenderer.enabled = true;
        dottedLine.color = defDottedLineColor;
        touchAreaWarning.SetActive(false);
        lineBeginPos = transform.position;
        lineRenderer.SetPosition(0, lineBeginPos);
        moved = false;
        lineDifference = Vector3.zero;
        // Every accepted grab re-enables the required blocks and restores other balls before the
        // shot.
        MakeSapanGreatAgain();
        correctTouch = true;
    }

    private void Update()
    {
        // All touches of the frame are handled in order, but only fingers 0 and 1 matter.
        touch = Input.touches;
        for (int i = 0; i < touch.Length; i++)
        {
            // Finger 0 holds the slingshot where it lands on the grab area.
            if (touch[i].fingerId == 0)
            {
                hitPosition = Camera.main.ScreenToWorldPoint(touch[i].position);
                // A raycast with a zero direction tests only what lies under the point.
                touchHit = Physics2D.Raycast(hitPosition, Vector2.zero);
                switch (touch[i].phase)
                {
                    case TouchPhase.Began:
                        if (touchHit && touchHit.transform.CompareTag("Touch"))
                        {
                            TouchBeganOnCorrectTouch();
                        }
                        else
                        {
                            correctTouch = false;
                            spriteRenderer.enabled = false;
                            lineRenderer.enabled = false;
                            childLineRenderer.enabled = false;
                            lineDifference = Vector3.zero;
                            // A ball that has not been launched is hidden and marked not released;
                            // one already in flight stays, and the dotted line turns red.
                            if (ballRb.isKinematic)
                            {
                                ball.SetActive(false);
                                ballReleased = false;
                            }
                            else
                            {
                                dottedLine.color = new Color(255, 0, 0, 255);
                            }
                        }
                        // Each new finger 0 touch clears any pending pause request.
                        doPause = false;
                        break;
                    case TouchPhase.Moved:
                        // Once the grab is accepted, moving finger 0 does not move the slingshot.
                        if (correctTouch)
                        {
                            break;
                        }
                        // A finger that began outside but slides onto the grab area is treated as
                        // a fresh grab.
                        if (touchHit && touchHit.transform.CompareTag("Touch"))
                        {
                            TouchBeganOnCorrectTouch();
                        }
                        else
                        {
                            dottedLine.color = new Color(255, 0, 0, 255);
                            Vector2 deltaPos = touch[i].deltaPosition;
                            // The ratio is the swipe's steepness: a delta of (2, -5) gives 2.5,
                            // over 1 and moving down by more than 1 pixel, so the lift will pause
                            // the game. A flatter swipe shows the warning instead.
                            float angle = Mathf.Abs(deltaPos.y / deltaPos.x);
                            // A steep downward swipe outside the grab area asks for a pause on lift.
                            if (angle > 1f && deltaPos.y < -1f)
                            {
                                touchAreaWarning.SetActive(false);
                                doPause = true;
                            }
                            else
                            {
                                // The warning goes to the side away from the finger: 217 when the
                                // touch is at x 0 or to its left, -217 otherwise.
                                touchAreaWarning.transform.localPosition = new Vector3(hitPosition.x <= 0 ? 217 : -217, touchAreaWarning.transform.localPosition.y, 0);
                                touchAreaWarning.SetActive(true);
                                doPause = false;
                            }
                        }
                        break;
                    case TouchPhase.Ended:
                        if (correctTouch)
                        {
                            // Letting go of the slingshot drops a pulled ball without a shot.
                            EndPull(false);
                        }
                        else
                        {
                            dottedLine.color = defDottedLineColor;
                            touchAreaWarning.SetActive(false);
                        }
                        // The pause happens only if the last move of this finger was the downward
                        // swipe.
                        if (doPause)
                        {
                            levelControl.Pause();
                        }
                        // Clearing correctTouch stops finger 1 from pulling until finger 0 grabs
                        // again.
                        correctTouch = false;
                        break;
                }
            }
            // Finger 1 pulls the ball while finger 0 holds the slingshot; lifting it shoots.
            else if (touch[i].fingerId == 1 && correctTouch)
            {
                if (touch[i].phase == TouchPhase.Moved)
                {
                    Pull(touch[i].position);
                }
                else if (touch[i].phase == TouchPhase.Ended)
                {
                    // Lifting finger 1 shoots only if it moved since the grab; EndPull checks
                    // moved.
                    EndPull(true);
                }
            }
        }
    }

    /// <summary>
    /// Pins the ball to the finger, as the one-finger drag does: kinematic, stopped, a trigger,
    /// its hit count reset, with the band and the aim line drawn.
    /// </summary>
    private void Pull(Vector2 position)
    {
        touchForcePosition = Camera.main.ScreenToWorldPoint(position);
        // z -4 keeps the band's end in front along the camera axis; the ball takes only the x and
        // y of this point.
        lineEndPos = new Vector3(touchForcePosition.x, touchForcePosition.y, -4);
        lineRenderer.SetPosition(1, lineEndPos);
        dottedLine.color = defDottedLineColor;
        touchAreaWarning.SetActive(false);
        spriteRenderer.enabled = true;
        ballReleased = false;
        // While pulled, the ball is kinematic and stopped, so it follows the finger exactly; its
        // hit count starts again from 0.
        ballRb.isKinematic = true;
        ballRb.velocity = Vector3.zero;
        bcs.hitCount = 0;
        // The ball is a trigger while pulled; ColliderEnable turns it solid 0.3 s after a shot.
        cCollider.isTrigger = true;
        ballTf.position = (Vector2)lineEndPos;
        lineRenderer.enabled = true;
        ball.SetActive(true);
        trailRenderer.enabled = false;
        moved = true;
        if (!soundPlaying)
        {
            // The coroutine is started by its name, so renaming SapanSound would stop the ticks.
            StartCoroutine("SapanSound");
        }
        // The aim points from the anchor away from the pull, up to 50 units on the Default layer.
        // With the anchor at (0, -3.5) and the pull at (0.4, -4.5), it heads along (-0.4, 1) and
        // ends at the first hit or 50 units out.
        targetHit = Physics2D.Raycast(lineBeginPos, lineBeginPos - lineEndPos, 50, defLayer);
        childLineRenderer.SetPosition(0, lineBeginPos);
        childLineRenderer.SetPosition(1, targetHit ? targetHit.point : (Vector2)lineBeginPos + ((Vector2)(lineBeginPos - lineEndPos)).normalized * 50);
        childLineRenderer.enabled = true;
        // The first pull after an EndPull resets the blocks and other balls once more.
        if (!sapanIsGreat)
        {
            sapanIsGreat = true;
            MakeSapanGreatAgain();
        }
    }

    private void EndPull(bool shoot)
    {
        lineRenderer.enabled = false;
        childLineRenderer.enabled = false;
        spriteRenderer.enabled = false;
        // The ball becomes dynamic even without a shot, so a dropped ball falls under physics.
        ballRb.isKinematic = false;
        if (moved && shoot)
        {
            AddForceToBall();
        }
        moved = false;
        lineDifference = Vector3.zero;
        // Clearing sapanIsGreat makes the next Pull run MakeSapanGreatAgain.
        sapanIsGreat = false;
    }

    public void MakeSapanGreatAgain()
    {
        // After the level has finished, nothing is reset.
        if (TargetScript.isGameFinished)
        {
            return;
        }
        if (sapanCanBeGreat)
        {
            for (int i = 0; i < requiredBlocks.Length; i++)
            {
                requiredBlocks[i].EnableBlock();
                requiredBlocks[i].StopLevelLoadAnimInvoke();
            }
        }

        // Other balls are restored only when TargetScript.requiredTargetInput is not 0.
        if (TargetScript.requiredTargetInput != 0)
        {
            GameObject[] balls = GameObject.FindGameObjectsWithTag("OtherBall");
            for (int i = 0; i < balls.Length; i++)
            {
                balls[i].GetComponent<BallCollisionSound>().Restore();
            }
        }
    }

    private void AddForceToBall()
    {
        Vector3 relativePos = lineBeginPos - lineEndPos;
        // The impulse is the pull reversed times ballForce: from (0.4, -4.5) back to (0, -3.5)
        // gives (-0.4, 1), and with ballForce 3 that is (-1.2, 3).
        ballRb.AddForce(new Vector2(relativePos.x * ballForce, relativePos.y * ballForce), ForceMode2D.Impulse);
        audioSource.PlayOneShot(releaseSound, 1 * volume);
        // The trail is cleared before it is enabled, so it does not draw a streak from the pulled
        // position.
        trailRenderer.Clear();
        trailRenderer.enabled = true;
        // Invoke calls methods by name, so BallReleased and ColliderEnable must keep their names;
        // together they make the collider solid 0.3 s after the shot.
        Invoke("BallReleased", 0.1f);
    }

    private void BallReleased()
    {
        ballReleased = true;
        Invoke("ColliderEnable", 0.2f);
    }

    private void ColliderEnable()
    {
        cCollider.isTrigger = false;
    }
}
