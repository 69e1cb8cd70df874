/*
 * Draws a full-screen texture whose alpha moves at levelFadeSpeed in the direction of fadeDir, so
 * the screen fades in after each scene load and fades out before a scene change. BeginLevelFade
 * sets the direction and returns the fade length, which callers wait on before loading. The class
 * also handles menu buttons for going back one scene, toggling the game-center panel and opening
 * leaderboards or achievements, each with a click sound when sound is on.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using GooglePlayGames;

public class LevelFade : MonoBehaviour {

	[SerializeField]
	private Texture2D fadeOutTexture;	//texture drawn over the screen while fading
	[SerializeField]
	private float levelFadeSpeed;
	[SerializeField]
	private AudioClip step1;
	[SerializeField]
	private AudioClip step2;

	private bool gameCenterExpand;

	private int drawDepth = -1000;	//drawn on top of everything
	private int fadeDir = -1;	//-1 fades in, 1 fades out
	private float alpha = 1f;

	void Awake () {
		// Subscribed in Awake and removed in OnDestroy, so a destroyed fader is not called on
		// later loads.
		SceneManager.sceneLoaded += LevelLoadCompleted;
	}

	void OnDestroy () {
		SceneManager.sceneLoaded -= LevelLoadCompleted;
	}

	void OnGUI () {
		// OnGUI can run more than once per frame, so alpha advances on each call; clamping keeps
		// it within 0 to 1.
		alpha += fadeDir * levelFadeSpeed * Time.deltaTime;
		alpha = Mathf.Clamp01 (alpha);

		GUI.color = new Color (GUI.color.r, GUI.color.g, GUI.color.b, alpha);
		GUI.depth = drawDepth;
		GUI.DrawTexture (new Rect (0, 0, Screen.width, Screen.height), fadeOutTexture);
	}

	public float BeginLevelFade(int direction){
		fadeDir = direction;
		// For example, levelFadeSpeed 2 gives 0.5 seconds for alpha to travel from 0 to 1.
		return 1f / levelFadeSpeed;	//seconds a whole fade takes
	}

	void LevelLoadCompleted(Scene scene, LoadSceneMode mode){
		BeginLevelFade (-1);
	}

	public void Back(){
		StartCoroutine ("BackFade");

		if (Sound.IsOn ()) {
			AudioSource.PlayClipAtPoint (step2, Vector3.zero, 0.25f);
		}
	}

	public void ExpandGameCenter(Animation anim){
		// The flag flips on each call, alternating expand and hide; hiding plays the collapse clip
		// and then queues the idle clip.
		if (gameCenterExpand) {
			gameCenterExpand = false;
			anim.Play ("GameCenterHideHor");
			anim.PlayQueued ("GameCenter");

			if (Sound.IsOn ()) {
				AudioSource.PlayClipAtPoint (step2, Vector3.zero, 0.25f);
			}
		} else {
			gameCenterExpand = true;
			anim.Play ("GameCenterExpandHor");

			if (Sound.IsOn ()) {
				AudioSource.PlayClipAtPoint (step1, Vector3.zero, 0.18f);
			}
		}
	}

	public void ShowLeaderboard(){
		if (Sound.IsOn ()) {
			AudioSource.PlayClipAtPoint (step2, Vector3.zero, 0.25f);
		}

		// Before a successful sign-in, the button starts authentication instead of opening the UI.
		if (SocialFeatures.loginSuccessful) {
			PlayGamesPlatform.Instance.ShowLeaderboardUI ("LEADERBOARD_ID_PLACEHOLDER");
		} else {
			SocialFeatures.AuthenticateUser ();
		}
	}

	public void ShowAchiecements(){
		if (Sound.IsOn ()) {
			AudioSource.PlayClipAtPoint (step2, Vector3.zero, 0.25f);
		}

		if (SocialFeatures.loginSuccessful) {
			Social.ShowAchievementsUI ();
		} else {
			SocialFeatures.AuthenticateUser ();
		}
	}

	IEnumerator BackFade(){
		float fadeTime = BeginLevelFade (1);
		yield return new WaitForSeconds (fadeTime);
		// Loads the scene one build index before the current one.
		SceneManager.LoadScene (SceneManager.GetActiveScene ().buildIndex - 1);
	}

	void OnApplicationPause(bool pauseStatus){
		if (pauseStatus) {
			// Clears the overlay on pause, so the scene shows without it on resume.
			alpha = 0f;
		}
	}
}
