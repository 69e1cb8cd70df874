using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Analytics;
using GoogleMobileAds.Api;

public class AdEnabler : MonoBehaviour
{

    int interstitialTry; //Interval Repeat callback variable

    void OnEnable()
    {
        if (LevelPrefs.Paid) //If user paid, we don't show anything
            return;
        if (LevelPrefs.bannView != null) //If banner is loaded we show it
            LevelPrefs.bannView.Show();
        // This runs before the ShowAd check, so the level that triggers the ad is already counted.
        LevelPrefs.LevelPassed(); //Each time an object with this script is Enabled/Activated
        //This is used to determine the number of levels passed by the player, and with that, decide, if he already played enough levels, to show an add. We check this with LevelPrefs.ShowAd.
        if (LevelPrefs.ShowAd)
        {
            // The integer overload excludes the upper bound, so this yields 0, 1 or 2.
            int adNumber = Random.Range(0, 3);
            if (adNumber == 0) //1/3 of chance of showing one type of add
            {
                ShowSkippableUnityAd();
            }
            else //2/3 of chance of showing another
            {
                ShowInterstitialAd();
            }
            // This runs as soon as a chain is started, not when an ad actually shows.
            LevelPrefs.ShowAd = false; //Important to reset, so the next add waits for more levels
        }
    }


    void ShowInterstitialAd() //If it can't load the interstitial after 0.02 seconds, 5 times... show Unity skippable video. This is checked in ShowInterstitialRepeat
    //When show an interstitial add, we activate some flow in ShowInterstitialRepeat method.
    {
        // Must be reset on each entry, because the fallback from ShowSkippableUnityAd re-enters
        // here.
        interstitialTry = 0; //Resetting our tries of showing an Interstitial add
        // The method names are passed as strings, so renaming a method breaks these calls
        // silently.
        InvokeRepeating("ShowInterstitialRepeat", 0f, 0.02f); //We try it a few times before calling ShowSkippableUnityAd method.
    }

    void ShowSkippableUnityAd() //This is called if, after some tries, we can't display an interstitial.
    {
        if (Advertisement.IsReady()) //If unity ad is ready we show it
        {
            Advertisement.Show();

            //Custom Event to check if unity has been loaded to the player.
            Analytics.CustomEvent("Ad_Unity_Skippable");
        }
        else //If it isn't loaded, we try to load an Interstitial add again
        {
            Invoke("ShowInterstitialAd", 0.02f);
        }
    }

    void ShowInterstitialRepeat() //We invoke this method every 0.02s, until 5 times to try display an interstitial
    {
        interstitialTry += 1;

        if (AdManager.interstitial.IsLoaded()) //Once the interstitial add has been loaded, we show it.
        {
            AdManager.interstitial.Show();
            // Without this cancel, the ad would be shown again every 0.02 seconds.
            CancelInvoke("ShowInterstitialRepeat");

            //Custom Event to check if Interstitial ad has been loaded and displayed
            Analytics.CustomEvent("Ad_Admob_Interstitial");
            return;
        }
        // The check runs six times (counts 1 to 6) before falling back, about 0.1 seconds in all.
        // The two methods keep handing off to each other until one ad shows.
        if (interstitialTry > 5) //If we pass the limit of tries, we cancel all InvokeRepeat for ShowInterstitialRepeat
        {
            CancelInvoke("ShowInterstitialRepeat");
            Invoke("ShowSkippableUnityAd", 0.02f);
        }
    }
}
