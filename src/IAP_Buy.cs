/*
 * Remove-ads button: it hides itself once paid, and when pressed records the purchase in
 * LevelPrefs and PlayerPrefs and hides and destroys any banner.
 */
using UnityEngine;

public class IAP_Buy : MonoBehaviour {

	// Use this for initialization
	void Start () {


		if (LevelPrefs.Paid) {
			gameObject.SetActive (false);
		}
	}
	

	public void RemoveAds () {
		LevelPrefs.Paid = true;
		if (LevelPrefs.bannView != null) {
			LevelPrefs.bannView.Hide ();
			LevelPrefs.bannView.Destroy ();
		}
		PlayerPrefs.SetInt ("Paid", 1);

		gameObject.SetActive (false);

	}



}
