/*
 * Drives a block whose Rigidbody2D moves along one axis only. The other axis and rotation are
 * frozen, gravity is off, and a very large mass means collisions barely push it. A caller moves it
 * through Move, where positive movement goes left or down along moveVector. Hitting a Block or
 * Breaker object flips direction, and a 0.1 s lockout keeps one contact from flipping it twice.
 */
using UnityEngine;

/// <summary>
/// MovingBlock ojects are the moving block objects in the game. To move them, use MovingBlockController
/// </summary>

[RequireComponent(typeof(Rigidbody2D))]
public class MovingBlock : MonoBehaviour {

    [SerializeField] public Orientation orientation;
    [SerializeField] public int startDirection = 1;

    [HideInInspector] public int direction;
    [HideInInspector] public Vector2 moveVector;

    Rigidbody2D rb;
    bool ready = true;

    // Use this for initialization
    void Start() {

        direction = startDirection;

        if (orientation == Orientation.horizontal) {

            moveVector = Vector2.left;
            rb.constraints = RigidbodyConstraints2D.FreezePositionY | RigidbodyConstraints2D.FreezeRotation;

        } else {

            moveVector = Vector2.down;
            rb.constraints = RigidbodyConstraints2D.FreezePositionX | RigidbodyConstraints2D.FreezeRotation;
        }

        
        Invoke("UncheckStatic", 0.2f);
        
    }

    void UncheckStatic() {

        gameObject.isStatic = false;
        
    }

    void Awake() {

        // Awake runs before Start, so rb is set when Start applies the constraints.
        rb = GetComponent<Rigidbody2D>();
        rb.mass = 999999;
        rb.isKinematic = false;
        rb.gravityScale = 0;
    }

    void OnCollisionEnter2D(Collision2D coll) {

        if (ready) {

            if (coll.gameObject.CompareTag("Block") || coll.gameObject.CompareTag("Breaker")) {

                direction *= -1;
                ready = false;
                Invoke("MakeReady", 0.1f);
            }
        }
    }


    public void Move(float movement) {

        rb.MovePosition(rb.position + moveVector * movement);
    }

    void MakeReady()
    {

        ready = true;
    }

    public enum Orientation {horizontal, vertical}
}
