using UnityEngine;

public class CameraShake : MonoBehaviour {


	private Transform camTransform;

	private Vector3 originalPos;

	private float defaultShakeDuration;

	private AndroidJavaClass unityPlayer;
	private AndroidJavaObject currentActivity;
	private AndroidJavaObject vibrator;

	private float shakeDuration = 0.04f;          // How long the object should shake for.
	private float shakeAmount = 0.07f;          // The amount to shake this frame.
	private float decreaseFactor = 1.0f;

	void Awake()
	{
		camTransform = transform;
		originalPos = camTransform.localPosition;
		defaultShakeDuration = shakeDuration;

		// Starts disabled so Update runs only while a shake is active.
		enabled = false;
	}
	// Use this for initialization
	void Start () {

	}

	// Update is called once per frame
	void Update()
	{
		// Each frame offsets from the stored rest position, so shakes never drift; at zero the
		// camera snaps back and the component disables itself.
		if (shakeDuration > 0)
		{
			camTransform.localPosition = originalPos + Random.insideUnitSphere * shakeAmount;

			shakeDuration -= Time.deltaTime * decreaseFactor;
		}
		else
		{
			shakeDuration = 0f;
			camTransform.localPosition = originalPos;
			enabled = false;
		}
	}

	public void Shake(){

		// A new Shake restarts the full 0.04 s rather than adding to any time left.
		shakeDuration = defaultShakeDuration;
		enabled = true;
	}
}
