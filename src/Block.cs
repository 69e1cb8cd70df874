/*
 * Reveals each block in turn at level start and reacts to hits. Awake hides and disables the
 * block, then schedules Activate after 0.16 seconds times a shared counter. Activate, or any later
 * re-enable, plays the come-back clip and turns the collider on, while disabling turns it off. A
 * hit by an object with the required tag plays the hit clip and shakes the main camera.
 */
using UnityEngine;

public class Block : MonoBehaviour {
	/// <summary>
	/// Rises in both Awake and Start and is not reset here, so each block that follows waits longer
	/// than the last.
	/// </summary>
	public static int Order;
	private Animation anim;
	private AnimationClip destroy;
	private AnimationClip comeBack;
	private AnimationClip imHere;

	[SerializeField]
	private string HitAnim = "BoxHit";
	[SerializeField]
	private string HitReverseAnim = "BoxHitReverse";
	[SerializeField]
	private string WarningAnim = "BoxLeft";
	[SerializeField]
	private string requiredTag;

	private Collider2D coll2D;

	private CameraShake camShake;

	// Use this for initialization
	void Awake () {
		enabled = false;
		GetComponent<SpriteRenderer>().enabled = false;



		coll2D = GetComponent<Collider2D> ();

		anim = GetComponent<Animation> ();
		destroy =  anim.GetClip (HitAnim);
		comeBack =  anim.GetClip (HitReverseAnim);
		imHere =  anim.GetClip (WarningAnim);

		// An empty tag set in the Inspector falls back to the tag required by the Target object's
		// script.
		if (requiredTag == string.Empty) {
			requiredTag = GameObject.Find ("Target").GetComponent<TargetScript> ().requiredTag;
		}
		Invoke("Activate",  0.16f * Order);
		Order++;
	}

	public void StopLevelLoadAnimInvoke(){
		CancelInvoke ();
	}

	void Start(){
		if (GetComponent<Rigidbody2D>() == null) {
			Invoke ("UncheckStatic", 0.2f);
		}
		Order++;

		camShake = Camera.main.GetComponent<CameraShake> ();

	}

	private void Activate(){

		enabled = true;
		anim.clip = comeBack;
		anim.Play ();

	}

	private void UncheckStatic(){
		gameObject.isStatic = false;
	}

	void OnCollisionEnter2D(Collision2D coll){
		if (coll.gameObject.CompareTag (requiredTag)) {

			anim.clip = destroy;
			anim.Play ();

			camShake.Shake ();

		}
	}

	public void EnableBlock(){

		enabled = true;
	}




	void OnEnable(){
		anim.clip = comeBack;
		anim.Play ();

		coll2D.enabled = true;
	}

	void OnDisable(){
		if(coll2D != null)
			coll2D.enabled = false;
			
	}

	public void Warn(){
		anim.clip = imHere;
		anim.Play ();
	}

}
