/*
 * Hides this object's Image at startup when dark mode is on.
 */
using UnityEngine;
using UnityEngine.UI;

public class FingerMaskDisabler : MonoBehaviour {

	void Start () {
		if (LevelPrefs.darkMode) {
			GetComponent<Image> ().enabled = false;
		}
	}
}
