using UnityEngine;
using UnityEngine.UI;

public class SecretLevelInfo : MonoBehaviour
{
	public void ShowInfo(GameObject g)
	{
		RectTransform component = base.GetComponent<RectTransform>();
		Vector3 vector = g.GetComponent<RectTransform>().anchoredPosition;
		Vector3 vector2 = component.anchoredPosition;
		// Keeps its own x and sits 460 units above g's anchored y.
		component.anchoredPosition = new Vector3(vector2.x, vector.y + 460f, 6f);
		this.img.enabled = true;
		this.txt.enabled = true;
		// Repeated taps restart the 1.3 s hide timer.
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
		// Needs a first child that has a Text.
		this.txt = base.transform.GetChild(0).GetComponent<Text>();
		this.img.enabled = false;
		this.txt.enabled = false;
	}

	private Image img;

	private Text txt;
}
