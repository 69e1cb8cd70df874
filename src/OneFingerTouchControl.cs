/*
 * Drives a one-finger slingshot. The touch with fingerId 0 sets an anchor when it lands on a
 * collider tagged "Touch". Dragging pins the ball, kinematic, under the finger and draws a pull
 * line and an aim line. Lifting the finger fires the ball with an impulse opposite the pull.
 * Update routes each touch phase through flags (correctTouch, moved, sapanIsGreat, doPause) that
 * carry from one phase to the next. A touch outside the touch area shows a warning, and a downward
 * swipe there pauses the level on release. A coroutine clicks while the pull keeps changing, and
 * timed Invokes return the released ball to physics in stages.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

[RequireComponent(typeof(AudioSource))]
public class OneFingerTouchControl : MonoBehaviour
{
    /// <summary>
    /// Multiplies every clip played here. Start sets it to 0 when a GameSound object exists and
    /// Sound.IsOn() is false, so the play calls still run but make no sound.
    /// </summary>
    private float volume = 1;
    private SpriteRenderer spriteRenderer;
    /// <summary>
    /// lineRenderer draws the pull from anchor to finger; childLineRenderer, taken from child 0 in
    /// Start, draws the aim ray.
    /// </summary>
    private LineRenderer lineRenderer, childLineRenderer;
    private Transform ballTf;
    private Rigidbody2D ballRb;
    private AudioSource audioSource;
    private TrailRenderer trailRenderer;
    [HideInInspector]
    public BallCollisionSound bcs;
    private Touch[] touch;

    [HideInInspector]
    public GameObject ball;
    [HideInInspector]
    public SpriteRenderer dottedLine;
    [HideInInspector]
    public GameObject touchAreaWarning;

    [HideInInspector]
    public float ballForce = 3;
    [HideInInspector]
    public AudioClip releaseSound;
    private AudioClip sound;
    [HideInInspector]
    public Color defDottedLineColor;

    [HideInInspector]
    public Transform requiredBlocksTransform;
    /// <summary>
    /// correctTouch is true only while the current finger-0 touch started on, or slid onto, a
    /// "Touch" collider. moved records whether that touch dragged, so a release without a drag
    /// fires nothing. sapanIsGreat goes false on each release, which makes the next drag call
    /// MakeSapanGreatAgain once. sapanCanBeGreat is set only when required blocks exist.
    /// </summary>
    private bool moved, soundPlaying, sapanIsGreat = true, sapanCanBeGreat, correctTouch;
    /// <summary>
    /// lineBeginPos is the anchor and lineEndPos the finger. lineDifference is the pull vector
    /// SapanSound last clicked for, and zeroing it makes the next stretch click start at once.
    /// </summary>
    private Vector3 touchForcePosition, lineBeginPos, lineEndPos, lineDifference;
    private Vector2 hitPosition;
    private Block[] requiredBlocks;
    /// <summary>
    /// Holds a bit mask, not a layer index: 1 shifted by the Default layer number, so the aim
    /// raycast hits only that layer.
    /// </summary>
    private LayerMask defLayer;
    private RaycastHit2D touchHit, targetHit;
    private NextLevel levelControl;
    private Vector3 defLocalScale;
    private CircleCollider2D cCollider;
    /// <summary>
    /// Armed by a downward swipe outside the touch area and acted on in the Ended phase; every
    /// other path through Began and Moved clears it.
    /// </summary>
    private bool doPause;

    private void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        lineRenderer = GetComponent<LineRenderer>();
        // Requires a child at index 0 that carries the aim-line LineRenderer.
        childLineRenderer = transform.GetChild(0).GetComponent<LineRenderer>();
        trailRenderer = ball.GetComponent<TrailRenderer>();

        levelControl = GameObject.Find("Canvas").GetComponent<NextLevel>();

        ballTf = ball.transform;

        ballRb = ball.GetComponent<Rigidbody2D>();
        cCollider = ball.GetComponent<CircleCollider2D>();

        audioSource = GetComponent<AudioSource>();
        audioSource.playOnAwake = false;

        defLayer = 1 << LayerMask.NameToLayer("Default");

        sound = audioSource.clip;

        if (GameObject.Find("GameSound") != null && !Sound.IsOn())
            volume = 0f;

        defDottedLineColor = dottedLine.color;

        // Each required block is a child of requiredBlocksTransform or, when that child has no
        // Block, the child's own first child.
        if (requiredBlocksTransform != null)
        {
            sapanCanBeGreat = true;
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

    /// <summary>
    /// Awake runs before OnEnable, so the full size is captured before OnEnable halves it.
    /// </summary>
    private void Awake()
    {
        defLocalScale = transform.localScale;
    }

    /// <summary>
    /// Plays the stretch clip while the pull vector is more than 0.5 units from the one last
    /// clicked for, and stops once the finger settles so Moved can start it again. The wait is 0.2
    /// divided by the change in distance since the previous pass, clamped to 0.01–0.2 s. A change
    /// of 2 gives 0.1 s, a change of 40 gives 0.005 and is raised to 0.01, and no change divides to
    /// infinity and caps at 0.2. Faster pulls therefore click faster.
    /// </summary>
    private IEnumerator SapanSound()
    {
        soundPlaying = true;
        float lastDistance = 0;
        CancelInvoke("PrepareHaptic");
        float distance;
        // After lineDifference is zeroed, the first pass compares against zero, so distance equals
        // the whole pull length.
        while ((distance = Vector3.Distance(lineEndPos - lineBeginPos, lineDifference)) > 0.5f)
        {
            lineDifference = lineEndPos - lineBeginPos;
            // Each click gets a random loudness between 0.3 and 0.6, scaled by volume.
            float vol = Random.Range(0.3f, 0.6f);
            audioSource.PlayOneShot(sound, vol * volume);
            float x = Mathf.Abs(lastDistance - distance);
            lastDistance = distance;
            yield return new WaitForSeconds(Mathf.Clamp(0.2f / x, 0.01f, 0.2f));
        }
        soundPlaying = false;
        yield return null;
    }

    private void PrepareHaptic()
    {
        iOSHapticController.instance.PrepareHapticEngine();
    }

    /// <summary>
    /// Starts a pull at the touched point. It moves this object there as the anchor, clears the
    /// warning and starts the pull line. Resetting moved and lineDifference makes the new drag
    /// start from nothing, and MakeSapanGreatAgain restores required blocks and other balls before
    /// each shot.
    /// </summary>
    private void TouchBeganOnCorrectTouch()
    {
        transform.position = new Vector2(hitPosition.x, hitPosition.y);
        spriteRenderer.enabled = true;
        dottedLine.color = defDottedLineColor;
        touchAreaWarning.SetActive(false);
        lineBeginPos = transform.position;
        lineRenderer.SetPosition(0, lineBeginPos);
        moved = false;
        lineDifference = Vector3.zero;
        MakeSapanGreatAgain();
        correctTouch = true;
    }

	private void Update()
    {
        touch = Input.touches;
        // Only the touch with fingerId 0 is handled; other fingers are ignored, and the Stationary
        // and Canceled phases change nothing.
        for (int i = 0; i < touch.Length; i++)
        {
            if (touch[i].fingerId == 0)
            {
                hitPosition = Camera.main.ScreenToWorldPoint(touch[i].position);
                // A zero-length raycast works as a point test: it returns the collider under the
                // touch, if any.
                touchHit = Physics2D.Raycast(hitPosition, Vector2.zero);
                switch(touch[i].phase)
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
                            // A kinematic ball has not been released since the last drag, so it is
                            // removed and the release flag cleared. A ball in flight is left
                            // alone, and the dotted line shows the warning colour instead.
                            if (ballRb.isKinematic)
                            {
                                ball.SetActive(false);
                                TouchControl.ballReleased = false;
                            }
                            else
                            {
                                dottedLine.color = new Color(255, 0, 0, 255);
                            }
                        }
                        doPause = false;
                        break;
                    case TouchPhase.Moved:
                        if (correctTouch)
                        {
                            // While dragging, the ball becomes a kinematic trigger with zero
                            // velocity, pinned to the finger, with its hit count and trail reset;
                            // the pull line is drawn to the finger at z -4.
                            touchForcePosition = Camera.main.ScreenToWorldPoint(touch[i].position);
                            lineEndPos = new Vector3(touchForcePosition.x, touchForcePosition.y, -4);
                            lineRenderer.SetPosition(1, lineEndPos);
                            dottedLine.color = defDottedLineColor;
                            touchAreaWarning.SetActive(false);
                            spriteRenderer.enabled = true;
                            TouchControl.ballReleased = false;
                            ballRb.isKinematic = true;
                            ballRb.velocity = Vector3.zero;
                            bcs.hitCount = 0;
                            cCollider.isTrigger = true;
                            ballTf.position = (Vector2)lineEndPos;
                            lineRenderer.enabled = true;
                            ball.SetActive(true);
                            trailRenderer.enabled = false;
                            moved = true;
                            // soundPlaying keeps a second SapanSound coroutine from starting while
                            // one runs.
                            if (!soundPlaying)
                            {
                                StartCoroutine("SapanSound");
                            }
                            // The aim line is cast from the anchor opposite to the pull, up to 50
                            // units against the Default layer only. With no hit, it runs the full 50
                            // units.
                            targetHit = Physics2D.Raycast(lineBeginPos, lineBeginPos - lineEndPos, 50, defLayer);
                            childLineRenderer.SetPosition(0, lineBeginPos);
                            childLineRenderer.SetPosition(1, targetHit ? targetHit.point : (Vector2)lineBeginPos + ((Vector2)(lineBeginPos - lineEndPos)).normalized * 50);
                            childLineRenderer.enabled = true;
                            // After a release sapanIsGreat is false, so the first drag of the next
                            // shot restores the level once rather than every frame.
                            if (!sapanIsGreat)
                            {
                                sapanIsGreat = true;
                                MakeSapanGreatAgain();
                            }
                            doPause = false;
                        }
                        else
                        {
                            // A finger that began elsewhere and slides onto the touch area starts
                            // a pull from that point, as if it had begun there.
                            if (touchHit && touchHit.transform.CompareTag("Touch"))
                            {
                                TouchBeganOnCorrectTouch();
                            }
                            else
                            {
                                dottedLine.color = new Color(255, 0, 0, 255);
                                Vector2 deltaPos = touch[i].deltaPosition;
                                // Steepness of this frame's movement as |dy/dx|. A delta of (2,
                                // -10) gives 5, and with dy below -1 pixel this counts as a
                                // downward swipe that arms the pause. A zero dx gives infinity,
                                // which passes the test, or NaN when dy is also zero, which fails
                                // it.
                                float angle = Mathf.Abs(deltaPos.y / deltaPos.x);
                                if (angle > 1f && deltaPos.y < -1f)
                                {
                                    touchAreaWarning.SetActive(false);
                                    doPause = true;
                                }
                                else
                                {
                                    // The warning is placed by the sign of the touch's world x: x
                                    // <= 0 puts it at local x 217, otherwise at -217, keeping its
                                    // current y.
                                    if (hitPosition.x <= 0)
                                    {
                                        touchAreaWarning.transform.localPosition = new Vector3(217, touchAreaWarning.transform.localPosition.y, 0);
                                        touchAreaWarning.SetActive(true);
                                    }
                                    else
                                    {
                                        touchAreaWarning.transform.localPosition = new Vector3(-217, touchAreaWarning.transform.localPosition.y, 0);
                                        touchAreaWarning.SetActive(true);
                                    }
                                    doPause = false;
                                }
                            }
                        }
                        break;
                    case TouchPhase.Ended:
                        // On release the ball goes back to physics and is fired only if the touch
                        // dragged. Clearing lineDifference and sapanIsGreat readies the next shot.
                        if (correctTouch)
                        {
                            lineRenderer.enabled = false;
                            childLineRenderer.enabled = false;
                            spriteRenderer.enabled = false;
                            ballRb.isKinematic = false;
                            if (moved)
                            {
                                AddForceToBall();
                            }
                            moved = false;
                            lineDifference = Vector3.zero;
                            sapanIsGreat = false;
                        }
                        else
                        {
                            dottedLine.color = defDottedLineColor;
                            touchAreaWarning.SetActive(false);
                        }

                        // Pause is applied only on release. A downward swipe that turns sideways
                        // before lifting cancels it, because the later Moved frames clear doPause.
                        if (doPause)
                        {
                            levelControl.Pause();
                        }
                        correctTouch = false;
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Public so TargetScript can call it when a non-required object enters the target. It does
    /// nothing once TargetScript.isGameFinished is set. Otherwise it re-enables every required
    /// block and stops its pending level-load animation. On levels with registered targets, it also
    /// calls Restore on the BallCollisionSound of each object tagged "OtherBall".
    /// </summary>
    public void MakeSapanGreatAgain()
    {
        if (TargetScript.isGameFinished)
        {
            return;
        }
        // Guarded by sapanCanBeGreat because requiredBlocks is only created when
        // requiredBlocksTransform was assigned.
        if (sapanCanBeGreat)
        {
            for (int i = 0; i < requiredBlocks.Length; i++)
            {
                requiredBlocks[i].EnableBlock();
                requiredBlocks[i].StopLevelLoadAnimInvoke();
            }
        }

        if (TargetScript.requiredTargetInput != 0)
        {
            GameObject[] balls = GameObject.FindGameObjectsWithTag("OtherBall");
            for (int i = 0; i < balls.Length; i++)
            {
                balls[i].GetComponent<BallCollisionSound>().Restore();
            }
        }
    }

    /// <summary>
    /// The impulse is the anchor minus the finger, scaled by ballForce. Anchor (0,0), finger
    /// (-1,-2) and ballForce 3 give (3,6), so the ball flies away from the pull. The trail is
    /// cleared before it is re-enabled so it draws no streak from the held position.
    /// </summary>
    private void AddForceToBall()
    {
        Vector3 relativePos = lineBeginPos - lineEndPos;
        ballRb.AddForce(new Vector2(relativePos.x * ballForce, relativePos.y * ballForce), ForceMode2D.Impulse);
        audioSource.PlayOneShot(releaseSound, 1 * volume);
        trailRenderer.Clear();
        trailRenderer.enabled = true;
        // Release is staged by name-based Invokes: ballReleased is set 0.1 s later and the
        // collider stops being a trigger 0.2 s after that. Renaming BallReleased or ColliderEnable
        // still compiles but breaks this chain.
        Invoke("BallReleased", 0.1f);
    }

    private void BallReleased()
    {
        TouchControl.ballReleased = true;
        Invoke("ColliderEnable", 0.2f);
    }

    private void ColliderEnable()
    {
        cCollider.isTrigger = false;
    }

    /// <summary>
    /// While enabled, the object is drawn at half its default scale on all three axes; OnDisable
    /// restores the full size.
    /// </summary>
    private void OnEnable()
    {
        transform.localScale = defLocalScale / 2;
    }

    private void OnDisable()
    {
        transform.localScale = defLocalScale;
    }
}
