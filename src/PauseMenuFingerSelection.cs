/*
 * Start turns the Toggle on when one-finger mode is stored; it never turns it off.
 */
using UnityEngine;
using UnityEngine.UI;

public class PauseMenuFingerSelection : MonoBehaviour
{
	private void Start()
	{
		if (LevelPrefs.OneFingerEnabled)
		{
			base.GetComponent<Toggle>().isOn = true;
		}
	}
}
