/*
 * OpenURL calls talralixad.showOtherInsert. LoadMenu starts the "Fade" object's LevelFade and
 * loads scene index 0 once the returned fade time has passed.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class OpenLink : MonoBehaviour
{
	public void OpenURL(string s)
	{
		talralixad.showOtherInsert();
	}

	public void LoadMenu()
	{
		base.StartCoroutine("FadeOut");
	}

	private IEnumerator FadeOut()
	{
		LevelFade lvFade = GameObject.Find("Fade").GetComponent<LevelFade>();
		float fadeTime = lvFade.BeginLevelFade(1);
		yield return new WaitForSeconds(fadeTime);
		SceneManager.LoadScene(0);
	}
}
