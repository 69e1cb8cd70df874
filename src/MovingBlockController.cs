using UnityEngine;

/// <summary>
/// There could be two opposite (90 delayed) MovingBlocks. 
/// MovingBlocks are controlled by the PrimaryTransform. 
/// SecondaryTransform is optional, OppositeBody defines the behaviour of the OppositeBody while the PrimeryBody moves.
/// </summary>

public class MovingBlockController : MonoBehaviour {

    [SerializeField] private Transform primaryBody;
    [SerializeField] private Transform oppositeBody;

    [SerializeField] private float moveSpeed;

    private MovingBlock primaryBodyControl;
    private MovingBlock oppositeBodyControl;

    private bool hasOpposite;
    private float movement;

	// Use this for initialization
	void Start () {
	
        // Without a primary block the controller disables itself and Update never runs.
        if(primaryBody == null) {

            enabled = false;
            return;
        }

        primaryBodyControl = primaryBody.GetComponent<MovingBlock>();

        if (oppositeBody != null) {

            hasOpposite = true;
            oppositeBodyControl = oppositeBody.GetComponent<MovingBlock>();
        }
	}
	
	// Update is called once per frame
	void Update () {
	
        // Frame-rate independent step; sign follows the primary block, so only its collisions
        // reverse both.
        movement = moveSpeed * Time.deltaTime * primaryBodyControl.direction;

        primaryBodyControl.Move(movement);

        if(hasOpposite) {
            // The opposite block moves by the same amount multiplied by its own start direction,
            // so with -1 it mirrors the primary.
            oppositeBodyControl.Move(movement * oppositeBodyControl.startDirection);
        }
	}
}
