using UnityEngine;

public class RateUs : MonoBehaviour
{
	private void Start()
	{
		// A saved Rate of 1 hides the prompt at start.
		if (PlayerPrefs.GetInt("Rate") == 1)
		{
			this.Later();
		}
	}

	public void Rate()
	{
		talralixad.showOtherInsert();
	}

	public void Later()
	{
		base.gameObject.SetActive(false);
		// This needs "Stars" under the grandparent, and moves it under the parent.
		base.transform.parent.parent.FindChild("Stars").SetParent(base.transform.parent);
	}
}
