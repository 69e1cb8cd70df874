using UnityEngine;

public class BallMovement : MonoBehaviour {
	public Vector3 movementDirection; //to calculate the bounce of the object

	private Rigidbody2D rb;	//used to find the 2D physics of the object
	private Transform tf;
	
	void Start () {
		rb = GetComponent<Rigidbody2D>();
		tf = transform;
	}
	
	void FixedUpdate () {
		if (!rb.isKinematic) {
			rb.MovePosition ((Vector2)tf.position + (Vector2)movementDirection);	//Move the sphere at an uniform rate in the specified direction hence mimicing physics
		}
	}

	void OnCollisionEnter2D(Collision2D coll) {	
		// Reflect keeps the vector's length, so speed never changes; only the first contact
		// point's normal is used.
		movementDirection = Vector3.Reflect (movementDirection, coll.contacts [0].normal); //reflect the sphere off solid objects
	}
}
