/*
 * Keeps one persistent audio object across scenes and exposes switches for it. The first
 * AudioSource is enabled or disabled together with a static flag that other scripts read through
 * IsOn. The second AudioSource is paused or resumed. Each switch stores its state in PlayerPrefs
 * as 1 or -1.
 */
using UnityEngine;

public class Sound : MonoBehaviour
{
    private static bool soundOn = true;
    private AudioSource[] audioSource;

    private void Awake()
    {
        DontDestroyOnLoad(transform.gameObject);
        // A later copy finds the earlier instance as well as itself and destroys its own object,
        // so the first one survives.
        if (FindObjectsOfType(GetType()).Length > 1)
        {
            Destroy(gameObject);
        }
        audioSource = GetComponents<AudioSource>();
    }

	public void SoundOff()
    {
        audioSource[0].enabled = false;
        soundOn = false;
        PlayerPrefs.SetInt("Sound", -1);
    }

    public void SoundOn()
    {
        audioSource[0].enabled = true;
        soundOn = true;
        PlayerPrefs.SetInt("Sound", 1);
    }

    public void MusicOnOff()
    {
        if (audioSource[1].isPlaying)
        {
            audioSource[1].Pause();
            PlayerPrefs.SetInt("Music", -1);
        }
        else
        {
            audioSource[1].Play();
            PlayerPrefs.SetInt("Music", 1);
        }
    }

    public static bool IsOn()
    {
        return soundOn;
    }

    public bool IsMusicOn()
    {
        return audioSource[1].isPlaying;
    }
}
