/*
 * Holds game-wide state in static fields of one MonoBehaviour: per-level status and best times,
 * the hint count, the control mode, the language, ad pacing and whether the player has paid. Awake
 * first fills the arrays with defaults and then overwrites them from PlayerPrefs. Start reads the
 * paid flag, refreshes the daily hints and, for players who have not paid, creates a hidden
 * banner. Other scripts call LevelPassed, the finger-mode setters, TutorialShown and CheckHint,
 * and each of these writes its change back to PlayerPrefs. Facebook activation runs in Awake and
 * again whenever the app resumes.
 */
using UnityEngine;
using System.Collections.Generic;
using GoogleMobileAds.Api;
using System.Linq;
using UnityEngine.SceneManagement;
using Facebook.Unity;

public class LevelPrefs : MonoBehaviour {
	/// <summary>
	/// Maps a running index to a level code. AddLevelCodes fills it once, and Dictionary.Add throws
	/// on a duplicate key, so the initialized guard is what keeps a second Awake from failing.
	/// </summary>
	public static Dictionary<int,int> LevelCodes=new Dictionary<int, int>();
	/// <summary>
	/// One byte per level; Awake sets entries from index 1 up to 255. A saved copy replaces the
	/// whole array, so its length is whatever was stored, not necessarily 500.
	/// </summary>
	public static byte[] LevelStatus=new byte[500];
	/// <summary>
	/// Default per level is 10000*100 = 1,000,000.
	/// </summary>
	public static float[] LevelElapsedTime=new float[500];
	public static byte starsEarned;
	/// <summary>
	/// Being static, this keeps its value across scene loads, so SetLanguage and AddLevelCodes run
	/// at most once per process.
	/// </summary>
	private static bool initialized=false;//used to ignore if the object is already created

	/// <summary>
	/// CheckHint overwrites this from Start, so the 3 only holds before that runs.
	/// </summary>
	public static int hintLeft=3;

	/// <summary>
	/// Levels passed since the last ad flag; persisted under "LevelPlayed".
	/// </summary>
	public static int levelPlayed=0;
	public static int rate;

	public static BannerView bannView;

	public static bool OneFingerEnabled=false;
	/// <summary>
	/// Set to false by either finger-mode setter and to true by TutorialShown.
	/// </summary>
	public static bool Shown=true;
	public static bool darkMode=false;

	public static bool Paid=false;

	/// <summary>
	/// Only LevelPassed in this class sets it.
	/// </summary>
	public static bool ShowAd=false;

	private static int oneFingerCount;

	public static SystemLanguage language=SystemLanguage.English;

	/// <summary>
	/// The default-filling loop below runs on every Awake, even after initialized is set, so the
	/// arrays are reset and then reloaded from PlayerPrefs each time.
	/// </summary>
	void Awake(){
		if(!initialized){
			SetLanguage();
			AddLevelCodes();
			initialized=true;
		}
		// Index 0 of LevelStatus is skipped by the loop and keeps its current value.
		LevelElapsedTime[0]=10000*100;
		for (int i=1;i<LevelStatus.Length;i++){
			LevelStatus[i]=255;
			LevelElapsedTime[i]=10000*100;
		}
		if(PlayerPrefs.HasKey("LevelStatus")){
			LevelStatus=System.Convert.FromBase64String(PlayerPrefs.GetString("LevelStatus"));
		}
		if(PlayerPrefs.HasKey("LevelElapsedTime")){
			string temp=PlayerPrefs.GetString("LevelElapsedTime");
			// The times are saved with a point for decimals whatever the device's culture, so the
			// comma only separates them.
			LevelElapsedTime=temp.Split(',').Select(x=>System.Single.Parse(x,System.Globalization.CultureInfo.InvariantCulture)).ToArray();
		}
		else if(PlayerPrefs.HasKey("LevelStatus")){
			// Saves that have a status but no times get times derived from the status: 0→90, 1→45,
			// 2→30, 3→15. Any other value, such as the 255 default, keeps 1,000,000.
			for(int i=0;i<LevelElapsedTime.Length;i++){
				switch(LevelStatus[i]){
				case 0:
					LevelElapsedTime[i]=90;
					break;
				case 1:
					LevelElapsedTime[i]=45;
					break;
				case 2:
					LevelElapsedTime[i]=30;
					break;
				case 3:
					LevelElapsedTime[i]=15;
					break;
				}
			}
		}
		// The presence of "FingerType" marks a player who has already chosen a mode; the tutorial
		// count is read only in that case.
		if(PlayerPrefs.HasKey("FingerType")){
			oneFingerCount=PlayerPrefs.GetInt("OneFingerCount");
			if(PlayerPrefs.GetInt("FingerType")==1){//one finger
				OneFingerEnable();
			}else{//two finger
				TwoFingerEnable();
			}
		}else{
			// First run: one-finger mode with a tutorial count of zero. OneFingerEnable writes
			// "FingerType" again, which is harmless.
			PlayerPrefs.SetInt("FingerType",1);
			OneFingerEnable();
			PlayerPrefs.SetInt("OneFingerCount",0);
		}
		if (FB.IsInitialized) {
			FB.ActivateApp ();
		} else {
			//Handle FB.Init
			FB.Init(() => {
				FB.ActivateApp();
			});
		}
		// When the key is absent, the static keeps its current value.
		if(PlayerPrefs.HasKey("LevelPlayed")){
			levelPlayed=PlayerPrefs.GetInt("LevelPlayed");
		}
	}
	/// <summary>
	/// Clearing Shown makes the tutorial count as unseen after any mode change.
	/// </summary>
	public static void OneFingerEnable(){
		OneFingerEnabled=true;
		Shown=false;
		PlayerPrefs.SetInt("FingerType",1);
	}
	public static void TwoFingerEnable(){
		OneFingerEnabled=false;
		Shown=false;
		PlayerPrefs.SetInt("FingerType",0);
	}
	/// <summary>
	/// The static oneFingerCount is not changed here, so the stored value is the count read in
	/// Awake plus one, however often this is called.
	/// </summary>
	public static void TutorialShown(){
		Shown=true;
		PlayerPrefs.SetInt("OneFingerCount",oneFingerCount+1);
	}
	/// <summary>
	/// Paid is read here, after Awake, and before CheckHint so that the daily hint allowance uses
	/// it.
	/// </summary>
	void Start(){
		if(PlayerPrefs.HasKey("Paid")){
			Paid=(PlayerPrefs.GetInt("Paid")==1)?true:false;
		}else{
			Paid=false;
		}
		CheckHint();
		if(Paid){
			return;
		}
		// Skipped on API level 23. Because bannView is static, the banner is created at most once
		// while it stays non-null; it is loaded and then hidden immediately.
		if(getSDKInt()!=23 && bannView==null){
			string adUnitId = "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";
			// Create an empty ad request.
			bannView = new BannerView (adUnitId, AdSize.Banner, AdPosition.Top);
			AdRequest request = new AdRequest.Builder().Build();
			// Load the banner with the request.
			bannView.LoadAd (request);
			bannView.Hide();
		}
	}
	/// <summary>
	/// Also requests a rewarded video when the player has not paid and no video is loaded. Hints
	/// reset by day: if "LastPlayed" equals today's dd/MM/yyyy string, the stored count is used,
	/// raised to 0 if negative. Otherwise the count becomes 7 for paid players or 2 for others, and
	/// today is stored.
	/// </summary>
	public static void CheckHint(){
		if(!Paid){
			if(AdManager.rewardBasedVideo==null || !AdManager.rewardBasedVideo.IsLoaded()){
				AdManager.RequestRewardBasedVideo();
			}
		}
		if(PlayerPrefs.HasKey("LastPlayed")){
			if(PlayerPrefs.GetString("LastPlayed")==System.DateTime.Now.ToString("dd/MM/yyyy")){
				hintLeft=PlayerPrefs.GetInt("HintLeft");
				if(hintLeft<0){
					hintLeft=0;
				}
				return;
			}
		}
		if(Paid){
			hintLeft=7;
		}else{
			hintLeft=2;
		}
		PlayerPrefs.SetInt("HintLeft",hintLeft);
		PlayerPrefs.SetString("LastPlayed",System.DateTime.Now.ToString("dd/MM/yyyy"));
	}
	/// <summary>
	/// Reads android.os.Build.VERSION.SDK_INT through JNI.
	/// </summary>
	private static int getSDKInt(){
		using (AndroidJavaClass buildVersion = new AndroidJavaClass("android.os.Build$VERSION")){
			return buildVersion.GetStatic<int>("SDK_INT");
		}
	}
	/// <summary>
	/// The level number is the active scene's build index minus CurrentLevel.prevSceneCount. An ad
	/// is flagged every 8 passes below level 20, every 7 below 40 and every 6 after that. Example:
	/// on level 25, going from 6 to 7 passes reaches the rate of 7, sets ShowAd and resets the
	/// counter to 0.
	/// </summary>
	public static void LevelPassed(){
		levelPlayed+=1;
		int currentLevel=SceneManager.GetActiveScene().buildIndex-CurrentLevel.prevSceneCount;
		if(currentLevel<20){
			rate=8;
		}else if(currentLevel<40){
			rate=7;
		}else{
			rate=6;
		}
		if(levelPlayed>=rate){
			ShowAd=true;
			levelPlayed=0;

		}
		// The counter is written after every pass, so the count toward the next ad lasts across starts.
		PlayerPrefs.SetInt("LevelPlayed", levelPlayed);
	}
	/// <summary>
	/// Destroys the native banner and interstitial objects if they exist.
	/// </summary>
	void OnApplicationQuit(){
		if(bannView!=null){
			bannView.Destroy();
		}
		if(AdManager.interstitial!=null){
			AdManager.interstitial.Destroy();
		}
	}
	/// <summary>
	/// Stored indices 0–9 map to the ten languages below, and any other stored value gives English.
	/// With no stored choice, the device language is used, which can be any SystemLanguage.
	/// </summary>
	private void SetLanguage(){
		if(PlayerPrefs.HasKey("Language")){
			switch (PlayerPrefs.GetInt("Language")){
			case 0:
				language=SystemLanguage.Turkish;
				break;
			case 1:
				language=SystemLanguage.English;
				break;
			case 2:
				language=SystemLanguage.Spanish;
				break;
			case 3:
				language=SystemLanguage.German;
				break;
			case 4:
				language=SystemLanguage.French;
				break;
			case 5:
				language=SystemLanguage.Portuguese;
				break;
			case 6:
				language=SystemLanguage.Chinese;
				break;
			case 7:
				language=SystemLanguage.Japanese;
				break;
			case 8:
				language=SystemLanguage.Korean;
				break;
			case 9:
				language=SystemLanguage.Russian;
				break;
			default:
				language=SystemLanguage.English;
				break;
			}

		}else{
			language=Application.systemLanguage;
		}
	}
	/// <summary>
	/// Keys come from i++, so a key is the entry's position in this list, from 0 to 203. The values
	/// are not in order, for example key 92 maps to 208 and key 203 maps to 135.
	/// </summary>
	private void AddLevelCodes(){
		int i=0;
		LevelCodes.Add(i++,0);
		LevelCodes.Add(i++,1);
		LevelCodes.Add(i++,2);
		LevelCodes.Add(i++,3);
		LevelCodes.Add(i++,4);
		LevelCodes.Add(i++,5);
		LevelCodes.Add(i++,6);
		LevelCodes.Add(i++,7);
		LevelCodes.Add(i++,8);
		LevelCodes.Add(i++,9);
		LevelCodes.Add(i++,10);
		LevelCodes.Add(i++,11);
		LevelCodes.Add(i++,12);
		LevelCodes.Add(i++,13);
		LevelCodes.Add(i++,14);
		LevelCodes.Add(i++,15);
		LevelCodes.Add(i++,16);
		LevelCodes.Add(i++,17);
		LevelCodes.Add(i++,18);
		LevelCodes.Add(i++,19);
		LevelCodes.Add(i++,20);
		LevelCodes.Add(i++,21);
		LevelCodes.Add(i++,22);
		LevelCodes.Add(i++,23);
		LevelCodes.Add(i++,24);
		LevelCodes.Add(i++,25);
		LevelCodes.Add(i++,26);
		LevelCodes.Add(i++,27);
		LevelCodes.Add(i++,28);
		LevelCodes.Add(i++,29);
		LevelCodes.Add(i++,30);
		LevelCodes.Add(i++,31);
		LevelCodes.Add(i++,32);
		LevelCodes.Add(i++,33);
		LevelCodes.Add(i++,34);
		LevelCodes.Add(i++,35);
		LevelCodes.Add(i++,36);
		LevelCodes.Add(i++,37);
		LevelCodes.Add(i++,38);
		LevelCodes.Add(i++,39);
		LevelCodes.Add(i++,40);
		LevelCodes.Add(i++,41);
		LevelCodes.Add(i++,42);
		LevelCodes.Add(i++,43);
		LevelCodes.Add(i++,44);
		LevelCodes.Add(i++,45);
		LevelCodes.Add(i++,46);
		LevelCodes.Add(i++,47);
		LevelCodes.Add(i++,48);
		LevelCodes.Add(i++,49);
		LevelCodes.Add(i++,50);
		LevelCodes.Add(i++,51);
		LevelCodes.Add(i++,52);
		LevelCodes.Add(i++,53);
		LevelCodes.Add(i++,54);
		LevelCodes.Add(i++,55);
		LevelCodes.Add(i++,56);
		LevelCodes.Add(i++,57);
		LevelCodes.Add(i++,58);
		LevelCodes.Add(i++,59);
		LevelCodes.Add(i++,60);
		LevelCodes.Add(i++,61);
		LevelCodes.Add(i++,62);
		LevelCodes.Add(i++,63);
		LevelCodes.Add(i++,64);
		LevelCodes.Add(i++,65);
		LevelCodes.Add(i++,66);
		LevelCodes.Add(i++,67);
		LevelCodes.Add(i++,68);
		LevelCodes.Add(i++,69);
		LevelCodes.Add(i++,70);
		LevelCodes.Add(i++,71);
		LevelCodes.Add(i++,72);
		LevelCodes.Add(i++,73);
		LevelCodes.Add(i++,74);
		LevelCodes.Add(i++,75);
		LevelCodes.Add(i++,76);
		LevelCodes.Add(i++,77);
		LevelCodes.Add(i++,78);
		LevelCodes.Add(i++,79);
		LevelCodes.Add(i++,80);
		LevelCodes.Add(i++,81);
		LevelCodes.Add(i++,82);
		LevelCodes.Add(i++,83);
		LevelCodes.Add(i++,84);
		LevelCodes.Add(i++,85);
		LevelCodes.Add(i++,86);
		LevelCodes.Add(i++,87);
		LevelCodes.Add(i++,88);
		LevelCodes.Add(i++,89);
		LevelCodes.Add(i++,90);
		LevelCodes.Add(i++,91);
		LevelCodes.Add(i++,208);
		LevelCodes.Add(i++,209);
		LevelCodes.Add(i++,200);
		LevelCodes.Add(i++,201);
		LevelCodes.Add(i++,202);
		LevelCodes.Add(i++,203);
		LevelCodes.Add(i++,204);
		LevelCodes.Add(i++,205);
		LevelCodes.Add(i++,206);
		LevelCodes.Add(i++,207);
		LevelCodes.Add(i++,129);
		LevelCodes.Add(i++,130);
		LevelCodes.Add(i++,92);
		LevelCodes.Add(i++,93);
		LevelCodes.Add(i++,94);
		LevelCodes.Add(i++,95);
		LevelCodes.Add(i++,96);
		LevelCodes.Add(i++,97);
		LevelCodes.Add(i++,98);
		LevelCodes.Add(i++,99);
		LevelCodes.Add(i++,100);
		LevelCodes.Add(i++,101);
		LevelCodes.Add(i++,102);
		LevelCodes.Add(i++,103);
		LevelCodes.Add(i++,104);
		LevelCodes.Add(i++,105);
		LevelCodes.Add(i++,106);
		LevelCodes.Add(i++,107);
		LevelCodes.Add(i++,108);
		LevelCodes.Add(i++,109);
		LevelCodes.Add(i++,110);
		LevelCodes.Add(i++,111);
		LevelCodes.Add(i++,112);
		LevelCodes.Add(i++,113);
		LevelCodes.Add(i++,114);
		LevelCodes.Add(i++,115);
		LevelCodes.Add(i++,116);
		LevelCodes.Add(i++,117);
		LevelCodes.Add(i++,118);
		LevelCodes.Add(i++,119);
		LevelCodes.Add(i++,120);
		LevelCodes.Add(i++,121);
		LevelCodes.Add(i++,122);
		LevelCodes.Add(i++,123);
		LevelCodes.Add(i++,124);
		LevelCodes.Add(i++,125);
		LevelCodes.Add(i++,126);
		LevelCodes.Add(i++,127);
		LevelCodes.Add(i++,210);
		LevelCodes.Add(i++,211);
		LevelCodes.Add(i++,212);
		LevelCodes.Add(i++,223);
		LevelCodes.Add(i++,213);
		LevelCodes.Add(i++,214);
		LevelCodes.Add(i++,215);
		LevelCodes.Add(i++,216);
		LevelCodes.Add(i++,224);
		LevelCodes.Add(i++,217);
		LevelCodes.Add(i++,218);
		LevelCodes.Add(i++,219);
		LevelCodes.Add(i++,220);
		LevelCodes.Add(i++,221);
		LevelCodes.Add(i++,222);
		LevelCodes.Add(i++,131);
		LevelCodes.Add(i++,300);
		LevelCodes.Add(i++,301);
		LevelCodes.Add(i++,302);
		LevelCodes.Add(i++,303);
		LevelCodes.Add(i++,304);
		LevelCodes.Add(i++,305);
		LevelCodes.Add(i++,306);
		LevelCodes.Add(i++,307);
		LevelCodes.Add(i++,308);
		LevelCodes.Add(i++,309);
		LevelCodes.Add(i++,310);
		LevelCodes.Add(i++,311);
		LevelCodes.Add(i++,312);
		LevelCodes.Add(i++,313);
		LevelCodes.Add(i++,314);
		LevelCodes.Add(i++,315);
		LevelCodes.Add(i++,316);
		LevelCodes.Add(i++,317);
		LevelCodes.Add(i++,318);
		LevelCodes.Add(i++,319);
		LevelCodes.Add(i++,320);
		LevelCodes.Add(i++,321);
		LevelCodes.Add(i++,322);
		LevelCodes.Add(i++,323);
		LevelCodes.Add(i++,324);
		LevelCodes.Add(i++,325);
		LevelCodes.Add(i++,326);
		LevelCodes.Add(i++,327);
		LevelCodes.Add(i++,328);
		LevelCodes.Add(i++,329);
		LevelCodes.Add(i++,330);
		LevelCodes.Add(i++,335);
		LevelCodes.Add(i++,336);
		LevelCodes.Add(i++,337);
		LevelCodes.Add(i++,338);
		LevelCodes.Add(i++,339);
		LevelCodes.Add(i++,128);
		LevelCodes.Add(i++,226);
		LevelCodes.Add(i++,225);
		LevelCodes.Add(i++,227);
		LevelCodes.Add(i++,230);
		LevelCodes.Add(i++,231);
		LevelCodes.Add(i++,228);
		LevelCodes.Add(i++,229);
		LevelCodes.Add(i++,132);
		LevelCodes.Add(i++,133);
		LevelCodes.Add(i++,134);
		LevelCodes.Add(i++,135);


	}
	/// <summary>
	/// pauseStatus is false when the app comes back to the foreground.
	/// </summary>
	void OnApplicationPause(bool pauseStatus){
		if(!pauseStatus){
			// On resume, activation runs after a 0.5 s delay. Invoke looks the method up by its
			// exact name.
			Invoke("FBInitAndActivate",0.5f);
		}

	}
	/// <summary>
	/// Same init-then-activate steps as in Awake: if the SDK is not yet initialized, ActivateApp
	/// runs in the Init callback.
	/// </summary>
	void FBInitAndActivate(){
		if (FB.IsInitialized) {
			FB.ActivateApp ();
		} else {
			//Handle FB.Init
			FB.Init(() => {
				FB.ActivateApp();
			});
		}
	}
}
