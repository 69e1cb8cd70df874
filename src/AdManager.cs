using System;
using UnityEngine;
using GoogleMobileAds.Api;

/// <summary>
/// Holds the interstitial and the rewarded video. Sits in the menu scene, so the interstitial is
/// loaded when the game starts.
/// </summary>
public class AdManager : MonoBehaviour {

	public static InterstitialAd interstitial;
	public static RewardBasedVideoAd rewardBasedVideo;

	void Start () {
		if (interstitial == null) {
			RequestInterstitial ();
		}
	}

	private static void RequestInterstitial(){
		string adUnitId = "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";
		interstitial = new InterstitialAd (adUnitId);
		// An interstitial shows once, so a new one is loaded when it closes.
		interstitial.OnAdClosed += HandleInterstitialClosed;
		interstitial.LoadAd (new AdRequest.Builder ().Build ());
	}

	static void HandleInterstitialClosed(object sender, EventArgs args){
		interstitial.Destroy ();
		RequestInterstitial ();
	}

	public static void RequestRewardBasedVideo(){
		string adUnitId = "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";
		// The SDK keeps one rewarded video object, so the handlers Hint attaches stay on it.
		rewardBasedVideo = RewardBasedVideoAd.Instance;
		rewardBasedVideo.LoadAd (new AdRequest.Builder ().Build (), adUnitId);
	}
}
