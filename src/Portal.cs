/*
 * Vector2Extension.Rotate turns a vector counterclockwise by the given degrees using the 2D
 * rotation matrix; rotating (1,0) by 90 gives about (0,1). Portal teleports the "Player" ball. On
 * entry it hides the sprite, freezes physics, maps the ball's offset and reversed velocity through
 * the entry and exit angles, and places the ball at portalOut's grandchild point. It restores
 * physics after 0.1 s, the sprite 0.02 s later and the trail 0.1 s after physics.
 */
using UnityEngine;

public static class Vector2Extension
{
	public static Vector2 Rotate(this Vector2 v, float degrees)
	{
		float sin = Mathf.Sin(degrees * Mathf.Deg2Rad);
		float cos = Mathf.Cos(degrees * Mathf.Deg2Rad);
		float x = v.x;
		float y = v.y;
		v.x = cos * x - sin * y;
		v.y = sin * x + cos * y;
		return v;
	}
}

public class Portal : MonoBehaviour
{
	private void Awake()
	{
		this.ballRB = GameObject.FindWithTag("Player").GetComponent<Rigidbody2D>();
	}

	private void Start()
	{
		this.self = base.transform;
		this.ballTransform = this.ballRB.transform;
		this.trail = this.ballTransform.GetComponent<TrailRenderer>();
		this.sr = this.ballTransform.GetComponent<SpriteRenderer>();
		this.audioSource = base.GetComponent<AudioSource>();
		// Muted only when a "GameSound" object exists and Sound reports that sound is off.
		if (GameObject.Find("GameSound") != null && !Sound.IsOn())
		{
			this.audioSource.volume = 0f;
		}
		this.inRotation = this.self.localEulerAngles.z;
		// portalOut must have a child, the pivot, which in turn has a child, the exit point.
		this.portalPivot = this.portalOut.GetChild(0);
		this.portalPoint = this.portalPivot.GetChild(0);
	}

	private void OnTriggerEnter2D(Collider2D coll)
	{
		if (!coll.CompareTag("Player"))
		{
			return;
		}
		this.audioSource.Play();
		this.sr.enabled = false;
		this.offset = coll.transform.position - this.self.position;
		// The velocity is reversed, so if both portals share the same angle, a ball entering at
		// (5,0) leaves at (-5,0); with a 180° angle difference it leaves at (5,0).
		this.velocity = -this.ballRB.velocity;
		this.ballRB.simulated = false;
		this.ballRB.velocity = Vector3.zero;
		if (this.invertX)
		{
			this.offset = new Vector2(-this.offset.x, this.offset.y);
		}
		if (this.invertY)
		{
			this.offset = new Vector2(this.offset.x, -this.offset.y);
		}
		// The mirrored offset is rotated by the entry angle and placed in the pivot's local space,
		// so the ball exits at the matching spot.
		this.portalPoint.localPosition = this.offset.Rotate(this.inRotation);
		this.ballRB.position = this.portalPoint.position;
		// The transform is set too, so the ball is drawn at the exit point while simulation is
		// off.
		this.ballTransform.position = this.ballRB.position;
		// Clearing and disabling the trail prevents a streak across the screen from entry to exit.
		this.trail.Clear();
		this.trail.enabled = false;
		this.outRotation = this.portalOut.localEulerAngles.z;
		this.ballRB.velocity = this.velocity.Rotate(this.outRotation - this.inRotation);
		base.Invoke("SendBall", 0.1f);
	}

	private void SendBall()
	{
		this.ballRB.simulated = true;
		base.Invoke("EnableTrail", 0.1f);
		base.Invoke("EnableSprite", 0.02f);
	}

	private void EnableSprite()
	{
		this.sr.enabled = true;
	}

	private void EnableTrail()
	{
		this.trail.enabled = true;
		this.trail.Clear();
	}

	[SerializeField]
	private Transform portalOut;

	[SerializeField]
	private bool invertY;

	[SerializeField]
	private bool invertX = true;

	private Transform portalPivot;

	private Rigidbody2D ballRB;

	private Transform ballTransform;

	private AudioSource audioSource;

	private Transform self;

	private Vector2 offset;

	private TrailRenderer trail;

	private SpriteRenderer sr;

	private float outRotation;

	private float inRotation;

	private Vector2 velocity;

	private Transform portalPoint;
}
