using UnityEngine;

[RequireComponent (typeof (Rigidbody2D))]
public class HittingBlock : MonoBehaviour {
	[SerializeField]
	private float hitSpeed;	//Speed at which it should hit the player (rotate)
	[SerializeField]
	private float hitAngle;	//max angle to rotate for contact
	[SerializeField]
	private float nextHitTime;	//Time after which to hit again
	private Rigidbody2D rb;	//used for physics
	private Transform tf;

	private float defaultAngle;	//resting angle
	private bool ready;	//becomes true next "nextHitTime" and remains true for remaining update loop
	private bool revertAngle; //hit to reset the angle smoothly


	void Start () {
		rb = GetComponent<Rigidbody2D>();
		
		
		rb.constraints = RigidbodyConstraints2D.FreezePosition;	//For a heavy object which rotates around its own circumference axis without pshifiting its values
		rb.mass = 999f;	//Immovable
		rb.centerOfMass = new Vector2 (0, 0);	//center axis

		tf = transform;
		defaultAngle = tf.localEulerAngles.z;
		// Inspector hitSpeed is scaled by 10 before use as a torque impulse, e.g. 5 becomes 50.
		hitSpeed *= 10f;

		//Set the angle ready
		InvokeRepeating ("MakeReady", nextHitTime, nextHitTime);
		Invoke ("UncheckStatic", 0.2f);
	}

	private void UncheckStatic(){
		gameObject.isStatic = false;
	}
	
	private void MakeReady(){
		ready = true;
	}
	
	void Update () {
		// Reverting takes priority: a hit that comes due meanwhile waits until the block is back
		// at rest.
		if (revertAngle) {
			// Lerp factor is 10/nextHitTime per second, e.g. nextHitTime 2 closes 5 x deltaTime of
			// the gap each frame.
			rb.MoveRotation (Mathf.LerpAngle (tf.eulerAngles.z, defaultAngle, (10f / nextHitTime) * Time.deltaTime));
			
			if(Mathf.Abs(Mathf.DeltaAngle(defaultAngle, tf.eulerAngles.z)) < 0.2f ){
				rb.MoveRotation (defaultAngle);
				revertAngle = false;
			}
			
		} else if (ready) {
			ready = false;
			
			rb.AddTorque (hitSpeed, ForceMode2D.Impulse);
		} else if (Mathf.Abs (Mathf.DeltaAngle (defaultAngle, tf.eulerAngles.z)) > hitAngle) {
			
			// Past hitAngle the spin stops and the return to defaultAngle begins.
			rb.angularVelocity = 0;
			revertAngle = true;
		}
	}
}
