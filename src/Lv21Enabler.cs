using UnityEngine;

public class Lv21Enabler : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Turns on the tutorial only when this child object starts.
		transform.parent.GetComponent<TwoFingerTutorial> ().enabled = true;
	}
}
