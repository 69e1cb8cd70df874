/*
 * Spins mainObject around z at rotateSpeed degrees per second. While mainObject is active it turns
 * through its kinematic Rigidbody2D's MoveRotation; while inactive it turns by setting the
 * transform's angles. When a connectedObject is set and mainObject is inactive, mainObject follows
 * it at a fixed angle offset. check marks that mainObject was moved by the transform, so the next
 * active frame re-aligns the body to the connected angle plus offset and repeats that alignment
 * 0.5 s later.
 */
using UnityEngine;

public class RotatingBlock : MonoBehaviour
{
	private void Awake()
	{
		if (this.mainObject == null)
		{
			// Without a mainObject this component disables itself, so Update never runs.
			base.enabled = false;
			return;
		}
		this.rb = this.mainObject.GetComponent<Rigidbody2D>();
		this.tf = this.mainObject;
		this.go = this.mainObject.gameObject;
		this.rb.isKinematic = true;
		if (this.connectedObject != null)
		{
			this.connGo = this.connectedObject.gameObject;
			// The offset is the angle between the two objects at start; for example, main at 30°
			// and connected at 10° gives 20°.
			this.offset = this.tf.eulerAngles.z - this.connectedObject.eulerAngles.z;
			this.trackConnectedObject = true;
		}
		// isStatic is cleared on both objects 0.2 s after Awake.
		base.Invoke("UncheckStatic", 0.2f);
	}

	private void UncheckStatic()
	{
		this.mainObject.gameObject.isStatic = false;
		if (this.connectedObject != null)
		{
			this.connectedObject.gameObject.isStatic = false;
		}
	}

	private void MakeItSame()
	{
		this.rb.rotation = this.connectedObject.eulerAngles.z + this.offset;
	}

	private void Update()
	{
		if (this.check && this.go.activeSelf)
		{
			this.rb.MoveRotation(this.connectedObject.eulerAngles.z + this.offset + this.rotateSpeed * Time.deltaTime);
			base.Invoke("MakeItSame", 0.5f);
			this.check = false;
		}
		else if (this.go.activeSelf)
		{
			this.rb.MoveRotation(this.rb.rotation + this.rotateSpeed * Time.deltaTime);
		}
		else if (this.trackConnectedObject && this.connGo.activeSelf)
		{
			// While mainObject is inactive, the transform copies the connected angle plus offset,
			// and check is set so the body is re-synced once it is active.
			this.tf.eulerAngles = this.connectedObject.eulerAngles + new Vector3(0f, 0f, this.offset + this.rotateSpeed * Time.deltaTime);
			this.check = true;
		}
		else
		{
			this.tf.eulerAngles = new Vector3(this.tf.eulerAngles.x, this.tf.eulerAngles.y, this.tf.eulerAngles.z + this.rotateSpeed * Time.deltaTime);
		}
	}

	[SerializeField]
	private float rotateSpeed;

	[SerializeField]
	private Transform mainObject;

	[SerializeField]
	private Transform connectedObject;

	private Rigidbody2D rb;

	private Transform tf;

	private GameObject go;

	private GameObject connGo;

	private float offset;

	private bool trackConnectedObject;

	private bool check;
}
