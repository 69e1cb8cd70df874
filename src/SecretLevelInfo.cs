/*
 * Acts as a tooltip placed 460 units above the given element's anchored y. It shows its Image and
 * the Text on its first child, then hides them 1.3 s after the last ShowInfo. Start hides both, so
 * it needs an Image on this object and a Text on its first child.
 */
using UnityEngine;
using UnityEngine.UI;

public class SecretLevelInfo : MonoBehaviour
{
	public void ShowInfo(GameObject g)
	{
		RectTransform rectTransform = base.GetComponent<RectTransform>();
		rectTransform.anchoredPosition = new Vector3(rectTransform.anchoredPosition.x, g.GetComponent<RectTransform>().anchoredPosition.y + 460f, 6f);
		this.img.enabled = true;
		this.txt.enabled = true;
		// Cancelling first restarts the 1.3 s timer on repeated calls, so an earlier call cannot
		// hide the tooltip early.
		base.CancelInvoke("HideInfo");
		base.Invoke("HideInfo", 1.3f);
	}

	private void HideInfo()
	{
		this.img.enabled = false;
		this.txt.enabled = false;
	}

	private void Start()
	{
		this.img = base.GetComponent<Image>();
		this.txt = base.transform.GetChild(0).GetComponent<Text>();
		this.img.enabled = false;
		this.txt.enabled = false;
	}

	private Image img;

	private Text txt;
}
