/*
 * Builds the level-select grid at startup: Awake lays out icons in rows of iconNumberInARow across
 * four sections (the first levels, the sections starting at bLevelsBegin and cLevelsBegin, then
 * the secret levels), each headed by a separator, and grows the parent rect's height as rows are
 * added. AddLevelButton clones the current template at theMostUpPoint, shows stars and best time
 * from LevelPrefs, and either locks the icon or wires a click that fades out and loads the
 * matching build index. Star and point totals and the separator positions go into static fields
 * that MenuTabAndColor reads. Finally the content scrolls to a row holding an open level, and
 * UpdateTabs reports that position.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class LevelSelectionScript : MonoBehaviour {
	/// <summary>
	/// Set in Awake to the y of the separators before the second and third sections;
	/// MenuTabAndColor reads them in Start to find its tab scroll targets.
	/// </summary>
	public static float twoBallStartPoint;
	public static float multiBallStartPoint;

	[Tooltip("If levelIconObject is used for representing first level icon, check this variable.")]
	[SerializeField]
	[Header("If \"levelIconObject\" is stands for first level, check variable below")]
	private bool skipLevelIconObject;
	[SerializeField]
	private int firstBuildIndex;
	[SerializeField]
	private int iconNumberInARow;
	[SerializeField]
	private float horizontalSpaceBetweenIcons;
	[SerializeField]
	private float verticalSpaceBetweenIcons;

	/// <summary>
	/// Current row y. It moves down by verticalSpaceBetweenIcons for each new row, starting from
	/// -20.
	/// </summary>
	private float theMostUpPoint = -20f;
	[SerializeField]
	private int bLevelsBegin;
	[SerializeField]
	private int cLevelsBegin;
	[SerializeField]
	private int secretLevelCount;
	/// <summary>
	/// True after a level with 1–3 stars, so the next level with a locked status still gets an
	/// enabled icon.
	/// </summary>
	private bool lastOneWasUnlocked;

	private int levelIconsCount;
	public static GameObject[] levelIcons;

	private LevelFade lvFade;
	private float theMostLeftPoint;
	/// <summary>
	/// Y of the latest status-0 icon; savedLockPoint keeps the value from the earliest section that
	/// set one, and Awake scrolls the content by it.
	/// </summary>
	private float lockPoint;
	private float savedLockPoint;
	private Transform newIconTransform;
	private RectTransform parentRect;
	[SerializeField]
	private RectTransform seperate;
	[SerializeField]
	private RectTransform seperate2;
	[SerializeField]
	private RectTransform secretSeperate;
	[SerializeField]
	private GameObject levelIconObject;
	[SerializeField]
	private GameObject secretLevelIconObject;
	[SerializeField]
	private AudioClip buttonSound;
	private GameObject instantiateObj;
	private int[] levelStatuses;
	private int threeStarCount;
	/// <summary>
	/// Reset in Awake because static fields keep their values across scene loads; summed over every
	/// icon built.
	/// </summary>
	public static int starCount = 0;
	public static float point = 0;
	public static int notOpenedLevelCount = 0;

	/// <summary>
	/// Points per played level are basePoint plus starPoint per star minus elapsed seconds, e.g. 2
	/// stars in 30.5 s give 237 + 180 - 30.5 = 386.5.
	/// </summary>
	public static int basePoint = 237;
	public static int starPoint = 90;

	void Awake() {
		starCount = 0;
		point = 0;
		notOpenedLevelCount = 0;
		// Fixed capacity; the in-place first icon and each AddLevelButton call take one slot
		// through levelIconsCount.
		levelIcons = new GameObject[200];
		lvFade = GameObject.Find("Fade").GetComponent<LevelFade> ();
		parentRect = GetComponent<RectTransform> ();

		int buildIndex = SceneManager.sceneCountInBuildSettings;
		int firstDone = 0;

		// Opens the first level of the second and third sections: global index bLevelsBegin-1 is
		// where the second section starts, because the first loop stops there.
		if (LevelPrefs.LevelStatus [LevelPrefs.LevelCodes [bLevelsBegin-1]] == 255) {
			LevelPrefs.LevelStatus [LevelPrefs.LevelCodes [bLevelsBegin-1]] = 0;	
		}

		if (LevelPrefs.LevelStatus [LevelPrefs.LevelCodes [cLevelsBegin-1]] == 255) {
			LevelPrefs.LevelStatus [LevelPrefs.LevelCodes [cLevelsBegin-1]] = 0;	
		}

		// Centers the row on x 0, e.g. 4 icons spaced 100 start at -100*(2-1) - 50 = -150 (icons
		// at -150, -50, 50, 150); 5 icons start at -200.
		if (iconNumberInARow % 2 == 0) {
			theMostLeftPoint = -horizontalSpaceBetweenIcons * (iconNumberInARow / 2 - 1) - horizontalSpaceBetweenIcons / 2;
		} else {
			theMostLeftPoint = (int)(-horizontalSpaceBetweenIcons * (iconNumberInARow / 2));
		}

		// When levelIconObject is itself the first level's icon, it is placed and scored in place
		// rather than cloned, and a fresh copy becomes the template so later recoloring leaves it
		// unchanged.
		if (skipLevelIconObject) {
			instantiateObj = Instantiate (levelIconObject);
			// The click lambda reads this field when clicked, after the increment, so it subtracts
			// 1 to load the serialized value; AddLevelButton then maps section index i to that
			// value plus i.
			firstBuildIndex++;

			firstDone = 1;
			theMostUpPoint -= verticalSpaceBetweenIcons;
			parentRect.sizeDelta = new Vector2 (0, parentRect.sizeDelta.y + verticalSpaceBetweenIcons);

			levelIconObject.GetComponent<RectTransform> ().anchoredPosition = new Vector3 (theMostLeftPoint, theMostUpPoint, 0f);
			levelIconObject.GetComponent<Button> ().onClick.AddListener (() => LoadLevel (firstBuildIndex - 1));

			levelIcons [levelIconsCount++] = levelIconObject;

			Transform levelIconObjTrm = levelIconObject.transform;
			Text timeTxt = levelIconObjTrm.GetChild (7).GetComponent<Text>();

			// Same status handling as AddLevelButton, applied to the first level's status at index
			// 0.
			switch (LevelPrefs.LevelStatus [0]) {
			case 255:
				levelIconObjTrm.GetChild (0).gameObject.SetActive (false);
				levelIconObjTrm.GetChild (1).gameObject.SetActive (false);
				levelIconObjTrm.GetChild (2).gameObject.SetActive (true);
				levelIconObject.GetComponent<Button> ().interactable = false;
				break;
			case 0:
				if (LevelPrefs.LevelElapsedTime [0] != 1000000f) {
					timeTxt.text = LevelPrefs.LevelElapsedTime [0].ToString ("0.0") + "s";
					timeTxt.enabled = true;
					point += basePoint - LevelPrefs.LevelElapsedTime [0];
				}
				break;
			case 1:
				levelIconObjTrm.GetChild (1).GetChild (1).gameObject.SetActive (true);
				starCount++;
				point += basePoint + starPoint - LevelPrefs.LevelElapsedTime [0];
				timeTxt.text = LevelPrefs.LevelElapsedTime [0].ToString ("0.0") + "s";
				timeTxt.enabled = true;
				break;
			case 2:
				levelIconObjTrm.GetChild (1).GetChild (0).gameObject.SetActive (true);
				levelIconObjTrm.GetChild (1).GetChild (1).gameObject.SetActive (true);
				starCount += 2;
				point += basePoint + starPoint * 2 - LevelPrefs.LevelElapsedTime [0];
				timeTxt.text = LevelPrefs.LevelElapsedTime [0].ToString ("0.0") + "s";
				timeTxt.enabled = true;
				break;
			case 3:
				levelIconObjTrm.GetChild (1).GetChild (0).gameObject.SetActive (true);
				levelIconObjTrm.GetChild (1).GetChild (1).gameObject.SetActive (true);
				levelIconObjTrm.GetChild (1).GetChild (2).gameObject.SetActive (true);
				point += basePoint + starPoint * 3 - LevelPrefs.LevelElapsedTime [0];
				starCount += 3;
				threeStarCount++;
				timeTxt.text = LevelPrefs.LevelElapsedTime [0].ToString ("0.0") + "s";
				timeTxt.enabled = true;
				break;
			}

			if (LevelPrefs.bannView != null) {
				LevelPrefs.bannView.Hide ();
			}
		} else {
			instantiateObj = levelIconObject;
		}

		int i = 0;
		// Starts at 1 when the first icon was already placed; on exit i equals bLevelsBegin-1, the
		// global index of the second section's first level.
		for (i = firstDone; i < bLevelsBegin - 1; i++) {
			AddLevelButton (i, 0);
		}

		// Keeps the first section's lockPoint so status-0 icons in later sections cannot replace
		// it.
		if (lockPoint != 0) {
			savedLockPoint = lockPoint;
		}

		// Recolors the template, so icons cloned from here on in the second section come out
		// greyer while the icons already built keep their colors.
		Transform instantiateObjTrm = instantiateObj.transform;
		instantiateObjTrm.GetComponent<Image>().color = new Color32(130,130,130,255);
		instantiateObjTrm.GetChild (0).GetComponent<Text>().color = new Color32(220,220,220,225);
		instantiateObjTrm.GetChild (1).GetChild (0).GetComponent<Image>().color = new Color32(220,220,220,225);
		instantiateObjTrm.GetChild (1).GetChild (1).GetComponent<Image>().color = new Color32(220,220,220,225);
		instantiateObjTrm.GetChild (1).GetChild (2).GetComponent<Image>().color = new Color32(220,220,220,225);
		instantiateObjTrm.GetChild (7).GetComponent<Text> ().color = new Color32 (220, 220, 220, 225);

		// Steps down less than a full row to place the separator, then adds 50 back; the next
		// AddLevelButton call has index 0, so it starts a new row a full spacing lower.
		theMostUpPoint -= (verticalSpaceBetweenIcons - 50f);
		parentRect.sizeDelta = new Vector2 (0, parentRect.sizeDelta.y + verticalSpaceBetweenIcons - 50f);

		seperate.anchoredPosition = new Vector2 (0, theMostUpPoint);
		twoBallStartPoint = theMostUpPoint;
		theMostUpPoint += 50f;

		int k = 0;
		for (k = 0; k < cLevelsBegin - bLevelsBegin; k++) {
			AddLevelButton (k, i);
		}

		// Restores the earlier section's lockPoint if one was saved, otherwise keeps this
		// section's value.
		if (savedLockPoint != 0) {
			lockPoint = savedLockPoint;
		} else {
			savedLockPoint = lockPoint;
		}

		// The third section's icons are cloned darker still.
		instantiateObjTrm.GetComponent<Image>().color = new Color32(90,90,90,255);

		theMostUpPoint -= (verticalSpaceBetweenIcons - 50f);
		parentRect.sizeDelta = new Vector2 (0, parentRect.sizeDelta.y + verticalSpaceBetweenIcons - 50f);

		seperate2.anchoredPosition = new Vector2 (0, theMostUpPoint);
		multiBallStartPoint = theMostUpPoint;
		theMostUpPoint += 50f;

		int j = 0;
		// Third section length is the scene count in build settings, minus firstBuildIndex, the
		// two sections already built, the secret levels and one, plus firstDone.
		for (j = 0; j < buildIndex - firstBuildIndex + firstDone - i - k - secretLevelCount - 1; j++) {
			AddLevelButton (j, k+i);
		}

		if (savedLockPoint != 0) {
			lockPoint = savedLockPoint;
		}

		theMostUpPoint -= (verticalSpaceBetweenIcons - 50f);
		parentRect.sizeDelta = new Vector2 (0, parentRect.sizeDelta.y + verticalSpaceBetweenIcons - 50f);

		secretSeperate.anchoredPosition = new Vector2 (0, theMostUpPoint);
		theMostUpPoint += 50f;

		instantiateObj = Instantiate (secretLevelIconObject);
		instantiateObj.SetActive (true);

		// Secret levels need 500 stars from the sections above. Below that every secret status is
		// forced to 255 (locked); otherwise any status above 3 is reset to 0 so the level opens.
		bool allLocked = false;
		if (starCount < 500) {
			allLocked = true;			
		}

		for (int l = 0; l < buildIndex - firstBuildIndex + firstDone - i - k - j - 1; l++) {
			if (allLocked) {
				LevelPrefs.LevelStatus [LevelPrefs.LevelCodes [l + i + k + j]] = 255;
			} else {
				if (LevelPrefs.LevelStatus [LevelPrefs.LevelCodes [l + i + k + j]] > 3) {
					LevelPrefs.LevelStatus [LevelPrefs.LevelCodes [l + i + k + j]] = 0;
				}
			}
			// Cleared before each secret icon so a starred secret level never opens the one after
			// it.
			lastOneWasUnlocked = false;
			AddLevelButton (l, i+k+j);
		}

		// If the last regular level is open and no status-0 icon set lockPoint, scrolls to the
		// most recently built icon.
		if (LevelPrefs.LevelStatus [LevelPrefs.LevelCodes [i + k + j - 1]] < 4 && lockPoint == 0) {
			lockPoint = newIconTransform.localPosition.y;
		}

		// Scrolls the content so the lockPoint row sits 260 units from the top.
		transform.localPosition = new Vector3 (0, -lockPoint - 260, 0);

		Invoke ("UpdateTabs", 0.2f);
	}

	/// <summary>
	/// Converts lockPoint into a normalized y for MenuTabAndColor.ScrollChange, which TabCheck
	/// compares with its thresholds. For example, height 5000 and lockPoint -1000 give (5000 -
	/// (1000 + 260 + 130)) / 5000 = 0.722; the 130 becomes 180 once -lockPoint exceeds 4200. This
	/// needs a MenuTabAndColor on the parent's parent.
	/// </summary>
	private void UpdateTabs() {
		transform.parent.parent.GetComponent<MenuTabAndColor> ().ScrollChange (new Vector2(0, (GetComponent<RectTransform>().sizeDelta.y - (-lockPoint + 260 + (-lockPoint > 4200 ? 180 : 130))) / GetComponent<RectTransform>().sizeDelta.y));
	}

	private void AddLevelButton(int i, int begin) {
		if (i % iconNumberInARow == 0) {
			theMostUpPoint -= verticalSpaceBetweenIcons;
			parentRect.sizeDelta = new Vector2 (0, parentRect.sizeDelta.y + verticalSpaceBetweenIcons);
		}


		// Clones whatever instantiateObj is at this moment, so the colors Awake set on the
		// template carry into this icon.
		GameObject newIcon = Instantiate (instantiateObj, this.transform);
		newIcon.GetComponent<RectTransform>().anchoredPosition = new Vector3 (theMostLeftPoint + horizontalSpaceBetweenIcons*(i%iconNumberInARow), theMostUpPoint, 0f);

		levelIcons [levelIconsCount++] = newIcon;

		newIconTransform = newIcon.transform;
		Text levelNo = newIconTransform.GetChild (0).GetComponent<Text> ();
		levelNo.text = ((i)+begin+1).ToString();

		Text timeTxt = newIconTransform.GetChild (7).GetComponent<Text>();
		int LevelCode=0;

		LevelCode = LevelPrefs.LevelCodes [i + begin];

		// Statuses 1–3 turn on that many star children under child 1 and show the time; 0 is open
		// with no stars; any other value falls to default.
		switch(LevelPrefs.LevelStatus[LevelCode]){
		case 0:
			// Every status-0 icon overwrites lockPoint, so within a section the last one wins.
			lockPoint = newIconTransform.localPosition.y;
			if (LevelPrefs.LevelElapsedTime [LevelCode] != 1000000f) {
				timeTxt.text = LevelPrefs.LevelElapsedTime [LevelCode].ToString ("0.0") + "s";
				timeTxt.enabled = true;
				point += basePoint - LevelPrefs.LevelElapsedTime [LevelCode];
			}
			lastOneWasUnlocked = false;
			break;
		case 1:
			newIconTransform.GetChild(1).GetChild(1).gameObject.SetActive(true);
			starCount++;
			timeTxt.text = LevelPrefs.LevelElapsedTime [LevelCode].ToString ("0.0") + "s";
			timeTxt.enabled = true;
			point += basePoint + starPoint - LevelPrefs.LevelElapsedTime [LevelCode];
			lastOneWasUnlocked = true;
			break;
		case 2:
			newIconTransform.GetChild (1).GetChild (0).gameObject.SetActive (true);
			newIconTransform.GetChild (1).GetChild (1).gameObject.SetActive (true);
			starCount += 2;
			timeTxt.text = LevelPrefs.LevelElapsedTime [LevelCode].ToString ("0.0") + "s";
			timeTxt.enabled = true;
			point += basePoint + starPoint * 2 - LevelPrefs.LevelElapsedTime [LevelCode];
			lastOneWasUnlocked = true;
			break;
		case 3:
			newIconTransform.GetChild (1).GetChild (0).gameObject.SetActive (true);
			newIconTransform.GetChild (1).GetChild (1).gameObject.SetActive (true);
			newIconTransform.GetChild (1).GetChild (2).gameObject.SetActive (true);
			starCount += 3;
			timeTxt.text = LevelPrefs.LevelElapsedTime [LevelCode].ToString ("0.0") + "s";
			timeTxt.enabled = true;
			point += basePoint + starPoint * 3 - LevelPrefs.LevelElapsedTime [LevelCode];
			threeStarCount++;
			lastOneWasUnlocked = true;
			break;
		default:
			// A non-star status right after a starred level stays playable and is counted as not
			// opened; clearing the flag limits this to one icon. Otherwise the number and stars
			// are hidden, child 2 is shown and the button is disabled.
			if (!lastOneWasUnlocked) {
				newIconTransform.transform.GetChild (0).gameObject.SetActive (false);
				newIconTransform.transform.GetChild (1).gameObject.SetActive (false);
				newIconTransform.gameObject.transform.GetChild (2).gameObject.SetActive (true);
				newIconTransform.gameObject.GetComponent<Button> ().interactable = false;
			} else {
				lastOneWasUnlocked = false;
			}
			notOpenedLevelCount++;
			break;
		}
			
		// Held in a local so each lambda keeps its own index, e.g. firstBuildIndex 2, begin 10 and
		// i 3 load build index 14.
		int buildIndex = i-1+firstBuildIndex+begin;
		newIconTransform.GetComponent<Button> ().onClick.AddListener (() => LoadLevel (buildIndex));
	}
		
	/// <summary>
	/// Starts the fade and, when sound is on, the click sound; the scene load itself happens later
	/// in FadeOut.
	/// </summary>
	public void LoadLevel(int levelNumber){
		StartCoroutine (FadeOut (levelNumber));
		if (Sound.IsOn ()) {
			AudioSource.PlayClipAtPoint (buttonSound, Vector3.zero, 0.17f);
		}
	}

	/// <summary>
	/// Waits the duration BeginLevelFade(1) returns before loading, so the fade completes first.
	/// </summary>
	private IEnumerator FadeOut(int levelNumber) {
		float fadeTime = lvFade.BeginLevelFade (1);
		yield return new WaitForSeconds (fadeTime);
		SceneManager.LoadScene (levelNumber);
	}

	/// <summary>
	/// Escape fades out and loads build index 0.
	/// </summary>
	void Update() {
		if (Input.GetKeyDown (KeyCode.Escape)) {
			StartCoroutine (FadeOut(0));
		}
	}
}
