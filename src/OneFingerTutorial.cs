/*
 * Drives a two-step swipe tutorial for one-finger mode. If one-finger mode is off, it hands over
 * to the sibling "Tutorial" object and the parent's TwoFingerTutorial, then deactivates itself.
 * Update hides the current step while touchObj is inactive. Otherwise it tracks a single touch on
 * a collider tagged "Touch": a drag of more than 3 world units from where the touch began switches
 * tutor1 to tutor2, and lifting the finger while tutor2 shows speeds up its fade and stops the
 * arrow animation.
 */
using System.Collections;
using UnityEngine;

public class OneFingerTutorial : MonoBehaviour
{
	private void OnEnable()
	{
		if (!LevelPrefs.OneFingerEnabled)
		{
			this.SwitchTutorial();
			return;
		}
		LevelPrefs.TutorialShown();
		this.tutor1.SetActive(true);
		this.currentTutorial = this.tutor1;
		this.tutorialObj = base.gameObject;
	}

	private void SwitchTutorial()
	{
		base.transform.parent.FindChild("Tutorial").gameObject.SetActive(true);
		base.transform.parent.GetComponent<TwoFingerTutorial>().enabled = true;
		base.gameObject.SetActive(false);
	}

	private void Update()
	{
		if (!this.touchObj.activeSelf)
		{
			if (this.tutorialObj.activeSelf)
			{
				this.currentTutorial.SetActive(false);
			}
			return;
		}
		if (!this.currentTutorial.activeSelf)
		{
			if (!LevelPrefs.OneFingerEnabled)
			{
				this.SwitchTutorial();
				return;
			}
			this.currentTutorial.SetActive(true);
		}
		this.touch = Input.touches;
		// Only a lone touch whose fingerId is 0 is considered.
		if (this.touch.Length == 1 && this.touch[0].fingerId == 0)
		{
			Vector2 touchPos = Camera.main.ScreenToWorldPoint(this.touch[0].position);
			// A raycast with a zero direction acts as a point test at the touch position.
			RaycastHit2D hit = Physics2D.Raycast(touchPos, Vector2.zero);
			if (hit)
			{
				if (hit.transform.CompareTag("Touch"))
				{
					TouchPhase phase = this.touch[0].phase;
					if (phase != TouchPhase.Began)
					{
						if (phase != TouchPhase.Moved)
						{
							// On a lift while tutor2 shows, FadeAndHide plays at 3x speed, and the
							// arrow stops 0.75 s later. This needs an Animation on tutor2 and one on
							// its first child.
							if (phase == TouchPhase.Ended && this.currentTutorial == this.tutor2)
							{
								base.enabled = false;
								this.tutor2.GetComponent<Animation>()["FadeAndHide"].speed = 3f;
								base.Invoke("Finish", 0.75f);
							}
						}
						else if (((Vector2)Camera.main.ScreenToWorldPoint(this.touch[0].position) - this.oldPosition).magnitude > 3f)
						{
							// The drag is measured from oldPosition, which is recorded when the
							// touch begins. With no tutor2, the tutorial ends here.
							this.tutor1.SetActive(false);
							if (this.tutor2 != null)
							{
								this.currentTutorial = this.tutor2;
								this.tutor2.SetActive(true);
							}
							else
							{
								base.enabled = false;
							}
						}
					}
					else
					{
						this.oldPosition = Camera.main.ScreenToWorldPoint(this.touch[0].position);
					}
				}
			}
		}
	}

	private void Finish()
	{
		this.anim = this.tutor2.transform.GetChild(0).GetComponent<Animation>();
		base.StartCoroutine("StopAnim");
	}

	private IEnumerator StopAnim()
	{
		// Waits until the looping clip's fractional time reaches 0.95, for example 2.96 gives
		// 0.96, so the arrow stops near the end of a cycle.
		while (this.anim["Lv1Arrow"].time - (int)this.anim["Lv1Arrow"].time < 0.95)
		{
			yield return new WaitForSeconds(0.02f);
		}
		this.anim.Stop();
	}

	private Touch[] touch;

	[SerializeField]
	private GameObject touchObj;

	[SerializeField]
	private GameObject tutor1;

	[SerializeField]
	private GameObject tutor2;

	private GameObject tutorialObj;

	private GameObject currentTutorial;

	private Animation anim;

	private Vector2 oldPosition;
}
