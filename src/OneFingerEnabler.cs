/*
 * Reacts to a one-finger or two-finger choice. It stores the choice through LevelPrefs, enables
 * either TouchControl or OneFingerTouchControl on "Touch Control", may show the matching tutorial
 * after 0.3 s, sends an analytics event and calls Continue on the Canvas's NextLevel. skipFirst
 * swallows the first FingerChange call that arrives before 0.2 s have passed after Start. Awake
 * hides whichever tutorial does not match the stored mode.
 */
using UnityEngine;
using UnityEngine.Analytics;

public class OneFingerEnabler : MonoBehaviour
{
	private void Awake()
	{
		if (this.oneFingTutorial != null && !LevelPrefs.OneFingerEnabled)
		{
			this.oneFingTutorial.SetActive(false);
		}
		if (this.twoFingTutorial != null && LevelPrefs.OneFingerEnabled)
		{
			this.twoFingTutorial.SetActive(false);
		}
		this.touch = GameObject.Find("Touch Control").transform;
	}

	private void Start()
	{
		if (this.skipFirst)
		{
			base.Invoke("WaitForSkip", 0.2f);
		}
	}

	private void WaitForSkip()
	{
		this.skipFirst = false;
	}

	public void FingerChange(bool enabled)
	{
		if (this.skipFirst)
		{
			this.skipFirst = false;
			return;
		}
		// true selects two-finger mode, meaning TouchControl is on; false selects one-finger mode,
		// meaning OneFingerTouchControl is on.
		if (enabled)
		{
			LevelPrefs.TwoFingerEnable();
			base.CancelInvoke("ShowTutorial");
			if (this.oneFingTutorial != null)
			{
				this.oneFingTutorial.SetActive(false);
			}
			if (this.twoFingTutorial != null)
			{
				// With checkShown false the tutorial always shows; otherwise it shows only if
				// LevelPrefs says it has not been shown. ShowTutorial sets checkShown, so later
				// toggles depend on LevelPrefs.Shown.
				if (!this.checkShown)
				{
					base.Invoke("ShowTutorial", 0.3f);
				}
				else if (!LevelPrefs.Shown)
				{
					base.Invoke("ShowTutorial", 0.3f);
				}
			}
			Analytics.CustomEvent("Two_Finger_Selection_Android");
		}
		else
		{
			LevelPrefs.OneFingerEnable();
			base.CancelInvoke("ShowTutorial");
			if (this.twoFingTutorial != null)
			{
				this.twoFingTutorial.SetActive(false);
			}
			if (this.oneFingTutorial != null)
			{
				if (!this.checkShown)
				{
					base.Invoke("ShowTutorial", 0.3f);
				}
				else if (!LevelPrefs.Shown)
				{
					base.Invoke("ShowTutorial", 0.3f);
				}
			}
			Analytics.CustomEvent("One_Finger_Selection_Android");
		}
		this.touch.GetComponent<TouchControl>().enabled = enabled;
		this.touch.GetComponent<OneFingerTouchControl>().enabled = !enabled;
		GameObject.Find("Canvas").GetComponent<NextLevel>().Continue();
	}

	private void ShowTutorial()
	{
		// The tutorial is chosen by the mode stored by FingerChange before the 0.3 s delay.
		if (LevelPrefs.OneFingerEnabled)
		{
			this.oneFingTutorial.SetActive(true);
		}
		else
		{
			this.twoFingTutorial.SetActive(true);
		}
		LevelPrefs.TutorialShown();
		this.checkShown = true;
	}

	private Transform touch;

	[SerializeField]
	private GameObject oneFingTutorial;

	[SerializeField]
	private GameObject twoFingTutorial;

	[SerializeField]
	private bool checkShown = true;

	private bool skipFirst = true;
}
