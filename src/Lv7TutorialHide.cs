/*
 * Hides this tutorial object on the first frame the game is unpaused after a pause it has seen.
 * While the object is enabled, it shows the headlight button only when one-finger mode is on.
 */
using UnityEngine;
using UnityEngine.UI;

public class Lv7TutorialHide : MonoBehaviour {

    bool ready;

    [SerializeField] GameObject buttonHeadlight;

    void Update() {

        if (NextLevel.gamePaused) {
            ready = true;
        } else if (ready) {
            gameObject.SetActive(false);
        }
    }

    void OnEnable() {

        if (buttonHeadlight != null) {

            if (LevelPrefs.OneFingerEnabled)
            {
                buttonHeadlight.SetActive(true);
            }
            else
            {
                buttonHeadlight.SetActive(false);
            }
        }
    }

    void OnDisable()
    {
        if (buttonHeadlight != null)
        {
            buttonHeadlight.SetActive(false);
        }
    }
}
