/*
 * Drives the in-level hint button. Start hides the hint graphic (a circular or arrow child of the
 * Canvas) and hides the button itself. It then polls every 0.4 seconds, starting after 3 seconds,
 * until a stored hint or a rewarded video is ready, with a 10-second fallback that shows the
 * button regardless. ShowHint spends a stored hint, or with none left plays a rewarded video whose
 * reward grants one hint. Static flags share the button state and the ad handlers across
 * instances.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using UnityEngine.Analytics;

public class Hint : MonoBehaviour {

	private Transform hint;
	private Animation anim;
	private Text hintLeftText;

	public static bool hintButtonIsShown;
	public static bool hintButtonIsHidden;

	private static bool showAutoHint;

	public static float hintTime = 0;

	private static bool handleCreated;

	private bool admobRewardedSeen;



	void Start () {

		Transform canvas = GameObject.Find ("Canvas").transform;

		// The circular hint is tried first and the arrow only if it is absent; with neither, the
		// button is never scheduled.
		if ((hint = canvas.FindChild ("HintCircular")) != null) {
			if (hint.gameObject.activeSelf)
				hint.gameObject.SetActive (false);
		} else if ((hint = canvas.FindChild ("HintArrow")) != null) {
			if(hint.gameObject.activeSelf)
				hint.gameObject.SetActive (false);
		}
		if (hint != null) {
			InvokeRepeating ("ShowButton", 3f, 0.4f);
			Invoke ("ShowButtonAnyway", 10f);
		}

		showAutoHint = false;

		anim = GetComponent<Animation> ();

		hintLeftText = transform.FindChild ("areusure").GetComponent<Text>();

		gameObject.SetActive (false);

		Invoke ("CheckHint", 1f);



		if (AdManager.rewardBasedVideo == null || !AdManager.rewardBasedVideo.IsLoaded()) {
			AdManager.RequestRewardBasedVideo ();

		}


		// The static flag attaches the static ad handlers once per process, so Start in later
		// levels does not add duplicate subscriptions.
		if (!handleCreated) {
			AdManager.rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
			AdManager.rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;

			handleCreated = true;
		}

		admobRewardedSeen = false;


	}

	void CheckHint(){
		LevelPrefs.CheckHint ();
		if (LevelPrefs.hintLeft < 1) {
			
			hintLeftText.gameObject.SetActive (false);

			transform.FindChild ("watchadforhint").gameObject.SetActive (true);


		}
	}

	void ShowButton(){
		// Polling stops once a hint can be given: a stored hint or a loaded video from either ad
		// provider; otherwise it waits for the next tick.
		if (LevelPrefs.hintLeft > 0 || AdManager.rewardBasedVideo.IsLoaded() || Advertisement.IsReady ("rewardedVideo")) {
			CancelInvoke ("ShowButton");
		
		} else
			return;

		CancelInvoke ("ShowButtonAnyway");


		if (TargetScript.isGameFinished) {
			return;
		}


		gameObject.SetActive (true);

		Invoke ("HideHalf", 2f);


		Invoke ("SetHintLeftText", 0.02f);
		hintButtonIsShown = true;
		hintButtonIsHidden = false;

	}


	void ShowButtonAnyway(){
		CancelInvoke ("ShowButton");


		// Does nothing if polling already showed the button; otherwise it clears any pending
		// half-hide and label update before scheduling its own.
		if (TargetScript.isGameFinished || hintButtonIsShown) {
			return;
		} else {
			CancelInvoke ("HideHalf");
			CancelInvoke ("SetHintLeftText");
		}


		gameObject.SetActive (true);

		Invoke ("HideHalf", 2f);


		Invoke ("SetHintLeftText", 0.02f);
		hintButtonIsShown = true;
		hintButtonIsHidden = false;



	}

	void SetHintLeftText(){
		hintLeftText.text += " "+LevelPrefs.hintLeft;
	}

	void HideHalf(){

		if (hintButtonIsHidden)
			return;

		anim.Stop ();
		anim.PlayQueued ("HintButtonHide");

		hintButtonIsHidden = true;
	}






	//called before show hint
	public void ShowMenu(){
		CancelInvoke ("HideHalf");

		anim.Stop ();
		anim.Play("HintSureMenu");

		hintButtonIsHidden = false;


	}





	public void ShowHint(){

		if (LevelPrefs.hintLeft < 1) {

			// ran is 0, 1 or 2, so a ready Unity Ads video is chosen two times in three. AdMob
			// comes next, then Unity Ads again. With neither ready, a new AdMob request is made
			// and retried after 2 seconds.
			int ran = Random.Range (0, 3);

			if (Advertisement.IsReady ("rewardedVideo") && ran != 0) {
				ShowOptions options = new ShowOptions { resultCallback = HandleShowResult };
				Advertisement.Show ("rewardedVideo", options);

			} else if (AdManager.rewardBasedVideo != null && AdManager.rewardBasedVideo.IsLoaded ()) {
				admobRewardedSeen = true;
				AdManager.rewardBasedVideo.Show ();

			} else if (Advertisement.IsReady ("rewardedVideo")) {
				ShowOptions options = new ShowOptions { resultCallback = HandleShowResult };
				Advertisement.Show ("rewardedVideo", options);

			} else {
				AdManager.RequestRewardBasedVideo ();
				Invoke ("AdMobRewardedTryAgain", 2f);
			}
			return;
		}




		// Cancels every pending Invoke here, including polling, the fallback and the half-hide,
		// since the button is leaving the screen.
		CancelInvoke ();

		LevelPrefs.hintLeft--;

		gameObject.SetActive (false);
		hint.gameObject.SetActive (true);

		hintButtonIsShown = false;


		PlayerPrefs.SetInt ("HintLeft", LevelPrefs.hintLeft);


		showAutoHint = false;




		Analytics.CustomEvent ("Hint_Seen_Android");





		if (admobRewardedSeen) {
			Invoke ("RequestAdmobRewarded", 0.4f);
			admobRewardedSeen = false;
		}
	}







	//Called when: Player clicked No from "hint use menu" or "Level check menu"
	public void HideMenu(){
		anim.Stop ();
		anim.Play ("HintSureMenuClose");

		hintButtonIsHidden = true;
	}








	void RequestAdmobRewarded(){
		AdManager.RequestRewardBasedVideo ();
	}

	void AdMobRewardedTryAgain(){
		CancelInvoke ("AdMobRewardedTryAgain");
		if (AdManager.rewardBasedVideo.IsLoaded ()) {
			AdManager.rewardBasedVideo.Show ();
		} else {
			new MobileNativeMessage ("Try Again", "Check your internet connection, failed to load advertisement.");
		}
	}



	void HandleShowResult (ShowResult result)
	{
		switch (result) {
		case ShowResult.Finished:
			// A finished video grants exactly one hint and spends it at once through ShowHint,
			// which now passes its count check; levelPlayed drops by one but not below zero.
			LevelPrefs.hintLeft = 1;
			showAutoHint = true;

			ShowHint ();

			if (LevelPrefs.levelPlayed > 0) {
				LevelPrefs.levelPlayed--;

			}
			break;
		case ShowResult.Skipped:
			break;
		case ShowResult.Failed:
			break;
		}
	}
	/// <summary>
	/// This handler only grants the hint and sets showAutoHint; the reveal waits for
	/// OnApplicationPause.
	/// </summary>
	static void HandleRewardBasedVideoRewarded (object sender, GoogleMobileAds.Api.Reward args)
	{
		LevelPrefs.hintLeft = 1;
		showAutoHint = true;

		//admobda önce ipucunu veriyorum sonra level bitince try again ile seviye tekrar başlatıyorum. try again video sayacı 1 azalttığından başlangıçta 1 artmış oluyor sürekli. çok nadir bir durum için.
		if (LevelPrefs.levelPlayed >= LevelPrefs.rate - 1) {
			LevelPrefs.levelPlayed = LevelPrefs.rate - 2;
		}

	}
	static void HandleRewardBasedVideoFailedToLoad (object sender, System.EventArgs args)
	{
		AdManager.RequestRewardBasedVideo ();
	}


	void OnApplicationPause(bool pauseStatus) {
		// Pause events arrive on both pausing and resuming, so a hint granted by the AdMob
		// callback is revealed at the first such event.
		if (showAutoHint && LevelPrefs.hintLeft > 0) {
			ShowHint ();
		
		}
	}


}
