/*
 * Keeps a language dropdown in step with LevelPrefs.language. Start maps the current language to a
 * dropdown index, and Language maps a chosen index back, saves it when it changed, and switches
 * the canvas off and on so everything under it runs its OnDisable and OnEnable again.
 */
using UnityEngine;
using UnityEngine.UI;

public class LanguageSelect : MonoBehaviour {


	[SerializeField]
	private GameObject canvas;

	private Dropdown dd;

	private int beginIndex;

	// Use this for initialization
	void Start () {
		dd = GetComponent<Dropdown> ();
		beginIndex = GetIndex ();

		dd.value = beginIndex;


	}
	

	public void Language(int i){
		// Indices 0 to 9 each set one language; any other value sets English.
		switch (i) {

		case 0:
			LevelPrefs.language = SystemLanguage.Turkish;
			break;
		case 1:
			LevelPrefs.language = SystemLanguage.English;
			break;
		case 2:
			LevelPrefs.language = SystemLanguage.Spanish;
			break;
		case 3:
			LevelPrefs.language = SystemLanguage.German;
			break;
		case 4:
			LevelPrefs.language = SystemLanguage.French;
			break;
		case 5:
			LevelPrefs.language = SystemLanguage.Portuguese;
			break;
		case 6:
			LevelPrefs.language = SystemLanguage.Chinese;
			break;
		case 7:
			LevelPrefs.language = SystemLanguage.Japanese;
			break;
		case 8:
			LevelPrefs.language = SystemLanguage.Korean;
			break;
		case 9:
			LevelPrefs.language = SystemLanguage.Russian;
			break;
		default:
			LevelPrefs.language = SystemLanguage.English;
			break;
		}

		// After the first change, beginIndex becomes -99, which no index matches, so every later
		// pick is saved, including a return to the starting language.
		if (beginIndex != i) {
			PlayerPrefs.SetInt ("Language", i);
			beginIndex = -99;		//this should keep index

		}
		
		canvas.SetActive (false);
		canvas.SetActive (true);
	}




	int GetIndex ()
	{
		// Several languages share an index: Catalan goes to Spanish's 2, Dutch to German's 3, and
		// all Chinese variants to 6; any unlisted language lands on English's 1.
		switch (LevelPrefs.language) {
		case SystemLanguage.Catalan:
			return 2;
		case SystemLanguage.Chinese:
			return 6;
		case SystemLanguage.Dutch:
			return 3;
		case SystemLanguage.English:
			return 1;
		case SystemLanguage.French:
			return 4;
		case SystemLanguage.German:
			return 3;
		case SystemLanguage.Japanese:
			return 7;
		case SystemLanguage.Korean:
			return 8; 
		case SystemLanguage.Portuguese:
			return 5;
		case SystemLanguage.Spanish:
			return 2;
		case SystemLanguage.Turkish:
			return 0;
		case SystemLanguage.ChineseSimplified:
			return 6;
		case SystemLanguage.ChineseTraditional:
			return 6;
		case SystemLanguage.Russian:
			return 9;
		case SystemLanguage.Unknown:
			return 1;
		}
		return 1;
	}





}
