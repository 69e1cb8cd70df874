/*
 * Sets up Google Play Games as the Social platform in Awake and tries to sign in 0.4 seconds
 * later. A static flag records a successful sign-in, and the achievement and score helpers return
 * without reporting until it is set.
 */
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class SocialFeatures : MonoBehaviour {

	[HideInInspector]
	public static bool loginSuccessful;

	private static string leaderboardID = "LEADERBOARD_ID_PLACEHOLDER";


	// Use this for initialization
	void Awake () {
		ActivatePlayGames ();
	
		Invoke ("AuthenticateUserNonStatic", 0.4f);
	}

	private void AuthenticateUserNonStatic(){
		AuthenticateUser ();
	}

	public static void AuthenticateUser(){

		// Only success sets the flag; a failure leaves it unchanged, so a later call can try
		// again.
		Social.localUser.Authenticate ((bool success) => {
			if (success)
			{
				loginSuccessful = true;
			}
		});
	}

	void ActivatePlayGames(){
		PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder ().Build ();

		PlayGamesPlatform.InitializeInstance (config);

		PlayGamesPlatform.DebugLogEnabled = true;

		PlayGamesPlatform.Activate ();
	}

	public static void SetAchievement(string achievement_id){
		if (!loginSuccessful)
			return;

		// Progress 100.0 reports the achievement as fully unlocked.
		Social.ReportProgress(achievement_id, 100.0, (bool success) => {
		});
	}




	public static void PostScoreOnLeaderBoard(long myScore){

		if(loginSuccessful)
			Social.ReportScore(myScore, leaderboardID, (bool success) => {
			});
	}

	public static void PostScoreToLevelLeaderboard(int level, long elapsedTime){
		
	}

}
