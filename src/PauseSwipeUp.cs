/*
 * While enabled during a pause, resumes the game through NextLevel.Continue when the first touch
 * moves mostly upward by more than 10 pixels. It also shows the banner for unpaid players each
 * time it is enabled.
 */
using UnityEngine;

public class PauseSwipeUp : MonoBehaviour {
	
	NextLevel nl;

	Touch touch;
	Vector2 positionDiff;

	// Use this for initialization
	void Start () {
		nl = GameObject.Find("Canvas").GetComponent<NextLevel>();
	}

    void OnEnable() {

        if (!LevelPrefs.Paid && LevelPrefs.bannView != null) {
            LevelPrefs.bannView.Show();
        }
    }
		

	// Update is called once per frame
	void Update () {

		if (Input.touchCount > 0) {

			touch = Input.GetTouch(0);

			positionDiff = touch.deltaPosition;

			if(touch.deltaTime != 0) {

				positionDiff *= Time.unscaledDeltaTime / touch.deltaTime;
			}

			// Example: a move of (3, 20) passes; (30, 20) fails.
			float multiplier = Mathf.Abs(positionDiff.y / positionDiff.x);

			if(multiplier > 1 && positionDiff.y > 10) {

				nl.Continue();
			}
		}
	}
}
