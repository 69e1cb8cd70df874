/*
 * Walks the player through a two-finger gesture using the step objects in tutos: finger 0 must
 * stay on a collider tagged Touch, then a second finger advances to step 2 and, two seconds later,
 * step 3. Lifting the second finger either restarts from step 0 or disables this component. When
 * switchable and LevelPrefs.OneFingerEnabled are both true, it hands over to the TutorialOneFing
 * object instead. Nothing shows while touchObj is inactive.
 */
using UnityEngine;

public class TwoFingerTutorial : MonoBehaviour {
	[SerializeField]
	private GameObject[] tutos;
	private Touch[] touch;
	[SerializeField]
	private GameObject touchObj;
	private bool pass = false;
	private GameObject tutorialObj;

	private bool secPass = true;
	private bool justBegin = true;
	[SerializeField]
	private bool switchable = true;

	private void BeginTutorial() {
		// Cancels a pending NextTut or Reset so an earlier step cannot reappear after the restart.
		CancelInvoke ();
		for (int i = 0; i < tutos.Length; i++) {
			tutos [i].SetActive (false);
		}
		tutos [0].SetActive (true);
		justBegin = true;
	}

	private void SwitchTutorial() {
		if (!switchable) {
			return;
		}
		GameObject.Find ("Canvas").transform.FindChild ("TutorialOneFing").gameObject.SetActive(true);
		enabled = false;
	}

	void OnEnable() {
		if (switchable) {
			if (LevelPrefs.OneFingerEnabled) {
				SwitchTutorial ();
				return;
			}
		}
		tutorialObj = transform.GetChild (0).gameObject;
		BeginTutorial ();
	}

	// Update is called once per frame
	void Update () {
		if (!touchObj.activeSelf) {
			if (tutorialObj.activeSelf) {
				tutorialObj.SetActive (false);
			}
			return;
		} 
		if (!tutorialObj.activeSelf) {
			if (switchable && LevelPrefs.OneFingerEnabled) {
				SwitchTutorial ();
				return;
			}
			tutorialObj.SetActive (true);
		}

		touch = Input.touches;
		for (int i = 0; i < touch.Length; i++) {
			if (touch [i].fingerId == 0) {
				// A raycast with zero direction serves as a point test under the finger.
				Vector2 touchPos = Camera.main.ScreenToWorldPoint (touch [i].position);
				RaycastHit2D hit = Physics2D.Raycast (touchPos, Vector2.zero);
				if (hit && hit.transform.CompareTag("Touch")) {
					switch (touch [i].phase) {
					case TouchPhase.Began:
						secPass = false;
						break;
					case TouchPhase.Moved:
						if (!pass) {
							justBegin = false;
							tutos [0].SetActive (false);
							tutos [1].SetActive (true);
						}
						break;
					case TouchPhase.Stationary:
						justBegin = false;
						break;
					case TouchPhase.Ended:
						if (!pass && !justBegin) {
							BeginTutorial ();
						}
						// SecPass returns to true 0.1 s after finger 0 lifts; from then on,
						// lifting the second finger restarts the tutorial instead of completing
						// it.
						Invoke ("Reset", 0.1f);
						break;
					}
				} else if(!justBegin) {
					BeginTutorial ();
				}
			} else if(touch [i].fingerId == 1){
				switch (touch [i].phase) {
				case TouchPhase.Began:
					tutos [0].SetActive (false);
					tutos [1].SetActive (false);
					tutos [2].SetActive (true);
					Invoke ("NextTut", 2f);
					pass = true;
					justBegin = false;
					break;
				case TouchPhase.Moved:
					pass = true;
					break;
				case TouchPhase.Ended:
					CancelInvoke ();
					tutos [0].SetActive (false);
					tutos [1].SetActive (false);
					tutos [2].SetActive (false);
					tutos [3].SetActive (false);
					// Completes only when finger 0 began on the Touch object and had not been
					// lifted for 0.1 s, and the tutorial has moved past its first step.
					if (secPass || justBegin) {
						pass = false;
						BeginTutorial ();
					} else {
						enabled = false;
					}
					break;
				}
			}
		}
	}

	private void NextTut() {
		tutos [1].SetActive (false);
		tutos [2].SetActive (false);
		tutos [3].SetActive (true);
	}

	private void Reset() {
		secPass = true;
	}
}
