/*
 * Drives the three section tabs of the level-select scroll view. Start reads the separator
 * positions that LevelSelectionScript.Awake stored; TabCheck then runs every 0.24 s and disables
 * the tab for the section that holds the position last passed to ScrollChange. The GoTo methods
 * fling the ScrollRect content toward a section, and midCheck snaps it into place once it comes
 * within 5 units. Star and point totals are shown once, shortly after Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MenuTabAndColor : MonoBehaviour {
	[SerializeField]
	private Button tab1;
	[SerializeField]
	private Button tab2;
	[SerializeField]
	private Button tab3;
	[SerializeField]
	private Image[] lrLines;
	[SerializeField]
	private Text totalStar;
	[SerializeField]
	private Text totalPoint;
	[SerializeField]
	private AudioClip buttonSound;

	private ScrollRect scRect;
	private RectTransform rt;

	private float midPoint;
	private float bottomMidPoint;
	private float checkPoint;
	private float lastYPosition;


	// Use this for initialization
	void Start () {
		scRect = GetComponent<ScrollRect> ();
		rt = scRect.content;
		// Negated because content y rises as the list scrolls down, while the separator y values
		// are negative.
		midPoint = -LevelSelectionScript.twoBallStartPoint-50f;
		bottomMidPoint = -LevelSelectionScript.multiBallStartPoint-50f;
		if (LevelPrefs.darkMode) {
			SwitchColor ();
		}
		Invoke ("TotalStarCountUpdate", 0.04f);
		InvokeRepeating ("TabCheck", 0.04f, 0.24f);
	}

	private void TotalStarCountUpdate() {
		totalStar.text = LevelSelectionScript.starCount + "/600";
		totalPoint.text = LevelSelectionScript.point.ToString("0.00");
	}

	public void ScrollChange(Vector2 v) {
		lastYPosition = v.y;
	}

	private void TabCheck() {
		// Positions are normalized from 1 at the top downward. For example, height 5000 and
		// bottomMidPoint 3000 give 1 - 2870/5000 - 0.085 = 0.341, and below that the third tab is
		// current and disabled.
		if (lastYPosition < 1f - (bottomMidPoint - 130f)/rt.sizeDelta.y - 0.085f) {
			tab1.interactable = true;
			tab2.interactable = true;
			tab3.interactable = false;
			return;
		}
		if (lastYPosition < 1f - (midPoint - 80f)/rt.sizeDelta.y - 0.05f) {
			tab1.interactable = true;
			tab2.interactable = false;
			tab3.interactable = true;
		} else {
			tab1.interactable = false;
			tab2.interactable = true;
			tab3.interactable = true;
		}
	}

	public void GoToOneBall() {
		// Started and stopped by name so each GoTo can cancel a snap that is already running.
		StopCoroutine ("midCheck");
		scRect.StopMovement ();	
		rt.localPosition = new Vector2 (0, rt.localPosition.y - 1f);
		// Velocity is 2.1 times the distance to the top (y 0); no midCheck is started here to snap
		// it.
		scRect.velocity = new Vector2 (0, (-rt.localPosition.y)*2.1f);

		AudioSource.PlayClipAtPoint (buttonSound, Vector3.zero, 0.65f);
	}

	public void GoToTwoBall() {
		StopCoroutine ("midCheck");
		scRect.StopMovement ();	
		if (rt.localPosition.y > midPoint) {
			rt.localPosition = new Vector2 (0, rt.localPosition.y - 1f);
		} else {
			rt.localPosition = new Vector2 (0, rt.localPosition.y + 1f);
		}
		// Speed is 2.1 times the remaining distance; midCheck then stops the motion and places the
		// content exactly on checkPoint.
		scRect.velocity = new Vector2 (0, (midPoint - rt.localPosition.y)*2.1f);
		checkPoint = midPoint;
		StartCoroutine ("midCheck");

		AudioSource.PlayClipAtPoint (buttonSound, Vector3.zero, 0.65f);
	}

	public void GoToMultiBall() {
		StopCoroutine ("midCheck");
		scRect.StopMovement ();	
		if (rt.localPosition.y > bottomMidPoint) {
			rt.localPosition = new Vector2 (0, rt.localPosition.y - 1f);
		} else {
			rt.localPosition = new Vector2 (0, rt.localPosition.y + 1f);
		}
		scRect.velocity = new Vector2 (0, (bottomMidPoint - rt.localPosition.y)*2.1f);
		checkPoint = bottomMidPoint;
		StartCoroutine ("midCheck");

		AudioSource.PlayClipAtPoint (buttonSound, Vector3.zero, 0.65f);
	}

	private IEnumerator midCheck() {
		while (true) {
			// Snaps once within 5 units of the target; the loop checks every 0.04 s.
			if (Mathf.Abs (rt.localPosition.y - checkPoint) < 5) {
				scRect.StopMovement ();
				rt.localPosition = new Vector3 (0, checkPoint, 0);
				StopCoroutine ("midCheck");
			}
			yield return new WaitForSeconds (0.04f);
		}
	}

	private void SwitchColor() {
		Color32 backColor = new Color32(40,40,46,255);
		Color32 sidesColor = new Color32(40, 42, 46,255);
		Color32 titleColor = new Color32(237, 237, 237, 255);

		Camera.main.backgroundColor = backColor;
		// Sets the shared material's color, so every renderer using that material changes as well.
		GameObject.Find("Sides").transform.GetChild (0).GetComponent<MeshRenderer> ().sharedMaterial.color = sidesColor;
		GameObject.Find ("Sapan").GetComponent<Text> ().color = titleColor;
		tab1.GetComponent<Image>().color = sidesColor;
		tab2.GetComponent<Image>().color = sidesColor;
		tab3.GetComponent<Image>().color = sidesColor;
		for (int i = 0; i < lrLines.Length; i++) {
			lrLines [i].color = titleColor;
		}
	}
}
