/*
 * Start either hides tut at once or, when useForDisablingTutorial is false, shows it and hides it
 * 2 s later.
 */
using UnityEngine;

public class OtherTutorialCodes : MonoBehaviour
{
	private void Start()
	{
		if (this.useForDisablingTutorial)
		{
			this.tut.SetActive(false);
		}
		else
		{
			this.tut.SetActive(true);
			base.Invoke("Hide", 2f);
		}
	}

	private void Hide()
	{
		this.tut.SetActive(false);
	}

	[SerializeField]
	private GameObject tut;

	[SerializeField]
	private bool useForDisablingTutorial;
}
