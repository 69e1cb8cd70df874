/*
 * Replaces a Text's content with one of several inspector strings chosen by LevelPrefs.language,
 * treating the Text's authored content as the Turkish version. Awake saves that content, OnEnable
 * schedules SetLanguage through a short Invoke each time the object is enabled, and Start
 * brightens the text in dark mode unless disableColorSwitch is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class Localization : MonoBehaviour {
	[SerializeField][Multiline]
	private string english;
	[SerializeField][Multiline]
	private string french;
	[SerializeField][Multiline]
	private string german;
	[SerializeField][Multiline]
	private string spanish;
	[SerializeField][Multiline]
	private string portuguese;
	[SerializeField][Multiline]
	private string chinese;
	[SerializeField][Multiline]
	private string japanese;
	[SerializeField][Multiline]
	private string korean;
	[SerializeField][Multiline]
	private string russian;
	private string turkish;
	[SerializeField]
	private bool disableColorSwitch;
	private Text textArea;

	void Awake() {
		textArea = GetComponent<Text> ();
		// Must run before SetLanguage first overwrites the text, or the Turkish copy would be
		// lost.
		turkish = textArea.text;
	}

	// Use this for initialization
	void Start () {
		if (!disableColorSwitch) {
			if (LevelPrefs.darkMode) {
				textArea.color = new Color32 (237, 237, 237, 255);
			}
		}
	}

	void OnEnable() {
		Invoke ("SetLanguage", 0.001f);
	}

	private void SetLanguage() {
		string lang = string.Empty;

		// Catalan shares the Spanish string and Dutch the German one; languages not listed get
		// English.
		switch (LevelPrefs.language) {
		case SystemLanguage.Catalan:
			lang = spanish;
			break;
		case SystemLanguage.Spanish:
			lang = spanish;
			break;
		case SystemLanguage.Turkish:
			lang = turkish;
			break;
		case SystemLanguage.Portuguese:
			lang = portuguese;
			break;
		case SystemLanguage.Chinese:
			lang = chinese;
			break;
		case SystemLanguage.ChineseSimplified:
			lang = chinese;
			break;
		case SystemLanguage.ChineseTraditional:
			lang = chinese;
			break;
		case SystemLanguage.French:
			lang = french;
			break;
		case SystemLanguage.Dutch:
			lang = german;
			break;
		case SystemLanguage.German:
			lang = german;
			break;
		case SystemLanguage.Japanese:
			lang = japanese;
			break;
		case SystemLanguage.Korean:
			lang = korean;
			break;
		case SystemLanguage.Russian:
			lang = russian;
			break;
		case SystemLanguage.English:
			lang = english;
			break;
		default:
			lang = english;
			break;
		}
		textArea.text = lang;
	}
}
