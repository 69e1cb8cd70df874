/*
 * Shows tutor on enable and hides it after a downward swipe or when the game finishes, and may
 * activate nextTutor when disabled. With a nextTutor set, this component disables itself on enable
 * unless one-finger mode is on.
 */
using UnityEngine;

public class PauseTutorial : MonoBehaviour
{
	private void OnDisable()
	{
		if (this.nextTutor != null && LevelPrefs.OneFingerEnabled)
		{
			this.nextTutor.SetActive(true);
		}
	}

	private void OnEnable()
	{
		if (this.nextTutor != null && !LevelPrefs.OneFingerEnabled)
		{
			base.enabled = false;
		}
		else
		{
			this.tutor.SetActive(true);
		}
	}

	private void Update()
	{
		this.touch = Input.touches;
		for (int i = 0; i < this.touch.Length; i++)
		{
			// Only the touch with fingerId 0 counts, and it must hit a collider not tagged
			// "Touch".
			if (this.touch[i].fingerId == 0)
			{
				Vector2 touchPos = Camera.main.ScreenToWorldPoint(this.touch[i].position);
				RaycastHit2D hit = Physics2D.Raycast(touchPos, Vector2.zero);
				if (hit && !hit.transform.CompareTag("Touch"))
				{
					TouchPhase phase = this.touch[i].phase;
					if (phase == TouchPhase.Moved)
					{
						Vector2 deltaPosition = this.touch[i].deltaPosition;
						// A swipe counts when it is mostly vertical and moving down by more than
						// one pixel per frame. For example, dy = -5 and dx = 2 gives a ratio of
						// 2.5 and passes. With dx = 0 the ratio is infinity, which also passes.
						float ratio = Mathf.Abs(deltaPosition.y / deltaPosition.x);
						if (ratio > 1f && deltaPosition.y < -1f)
						{
							this.tutor.SetActive(false);
							base.enabled = false;
						}
					}
				}
			}
		}
		// Hides the tutor once the game finishes, even with no swipe.
		if (TargetScript.isGameFinished)
		{
			this.tutor.SetActive(false);
		}
	}

	[SerializeField]
	private GameObject tutor;

	[SerializeField]
	private GameObject nextTutor;

	private Touch[] touch;
}
