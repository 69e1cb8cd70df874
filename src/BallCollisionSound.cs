using UnityEngine;

/// <summary>
/// Plays the ball's hit sound, counts its hits since the last grab, and puts the ball back as it
/// was when the level started.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class BallCollisionSound : MonoBehaviour
{
    [HideInInspector]
    public int hitCount;
    private AudioSource audioSource;
    private Rigidbody2D rb;
    private Vector3 defPosition, defEulerAngles;

    private void Awake()
    {
        audioSource = GetComponent<AudioSource>();
        rb = GetComponent<Rigidbody2D>();
        defPosition = transform.position;
        defEulerAngles = transform.eulerAngles;
    }

    private void Start()
    {
        // Mutes only when a GameSound object exists and Sound is off.
        if (GameObject.Find("GameSound") != null && !Sound.IsOn())
            audioSource.volume = 0f;
    }

    private void OnCollisionEnter2D(Collision2D coll)
    {
        hitCount++;
        audioSource.Play();
    }

    public void Restore()
    {
        gameObject.SetActive(true);
        transform.position = defPosition;
        transform.eulerAngles = defEulerAngles;
        rb.velocity = Vector2.zero;
        rb.angularVelocity = 0;
    }
}
