/*
 * Fades a 3D renderer's material, a UI Text, a SpriteRenderer or a UI Image between its starting
 * colour and a serialized target colour. Start picks the component by objectType, stores its
 * current colour in defColor and launches the matching coroutine by name; each coroutine then
 * branches on fadeType. All timing uses unscaled real time, so fades keep running while
 * Time.timeScale is zero. TextFadeOut and TextFadeIn let other code restart the text coroutine in
 * either direction. The Hide mode, handled only in SpriteFade, starts a repeating check that
 * mirrors the parent's Collider2D enabled state onto the sprite's visibility.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ObjFader : MonoBehaviour
{
	private void Start()
	{
		// Each branch needs the matching component on this GameObject, because its colour is read
		// at once to become defColor.
		if (this.objectType == ObjFader.ObjType.Shader)
		{
			this.rend = base.GetComponent<Renderer>();
			this.defColor = this.rend.material.color;
			// Started by string name, so StopCoroutine("ShaderFade") can stop it later.
			base.StartCoroutine("ShaderFade");
		}
		else if (this.objectType == ObjFader.ObjType.Text)
		{
			this.txt = base.GetComponent<Text>();
			this.defColor = this.txt.color;
			base.StartCoroutine("TextFade");
		}
		else if (this.objectType == ObjFader.ObjType.Sprite)
		{
			this.sr = base.GetComponent<SpriteRenderer>();
			this.defColor = this.sr.color;
			base.StartCoroutine("SpriteFade");
		}
		else if (this.objectType == ObjFader.ObjType.Image)
		{
			this.img = base.GetComponent<Image>();
			this.defColor = this.img.color;
			base.StartCoroutine("ImageFade");
		}
	}
	private IEnumerator ShaderFade()
	{
		float beginTime = Time.unscaledTime;
		switch (this.fadeType)
		{
		case ObjFader.FadeType.FadeOut:
			while (this.rend.material.color.a > 0.1f)
			{
				// t is elapsed real seconds times fadeSpeed, clamped to 1 by Lerp; with the
				// default 0.1 the colour reaches targetColor after 10 s. The loop only ends once
				// alpha is 0.1 or lower, so it relies on targetColor's alpha being at most 0.1.
				this.rend.material.color = Color.Lerp(this.defColor, this.targetColor, (Time.unscaledTime - beginTime) * this.fadeSpeed);
				yield return new WaitForSecondsRealtime(0.01f);
			}
			// Snaps to the exact target, because the loop can stop anywhere below the 0.1 alpha
			// threshold.
			this.rend.material.color = this.targetColor;
			break;
		case ObjFader.FadeType.FadeIn:
			break;
		case ObjFader.FadeType.PingPong:
			while (true)
			{
				// PingPong runs on global unscaled time rather than beginTime, so every fader with
				// the same duration is in phase. t goes 0 to 1 and back over 2 × pingPongDuration,
				// which is 1.6 s with the default 0.8, and the loop never ends.
				float lerp = Mathf.PingPong(Time.unscaledTime, this.pingPongDuration) / this.pingPongDuration;
				this.rend.material.color = Color.Lerp(this.defColor, this.targetColor, lerp);
				yield return new WaitForSecondsRealtime(0.01f);
			}
		}
	}

	private IEnumerator TextFade()
	{
		float beginTime = Time.unscaledTime;
		switch (this.fadeType)
		{
		case ObjFader.FadeType.FadeOut:
			while (this.txt.color.a > 0.1f)
			{
				this.txt.color = Color.Lerp(this.defColor, this.targetColor, (Time.unscaledTime - beginTime) * this.fadeSpeed);
				yield return new WaitForSecondsRealtime(0.01f);
			}
			this.txt.color = this.targetColor;
			break;
		case ObjFader.FadeType.FadeIn:
			// Runs the fade backwards, from targetColor to defColor, and stops once alpha is
			// within 0.1 of the default alpha.
			while (this.txt.color.a < this.defColor.a - 0.1f)
			{
				this.txt.color = Color.Lerp(this.targetColor, this.defColor, (Time.unscaledTime - beginTime) * this.fadeSpeed);
				yield return new WaitForSecondsRealtime(0.01f);
			}
			// Snaps to the full default colour that the 0.1 margin stopped short of.
			this.txt.color = this.defColor;
			break;
		case ObjFader.FadeType.PingPong:
			while (true)
			{
				float lerp = Mathf.PingPong(Time.unscaledTime, this.pingPongDuration) / this.pingPongDuration;
				this.txt.color = Color.Lerp(this.defColor, this.targetColor, lerp);
				yield return new WaitForSecondsRealtime(0.01f);
			}
		}
	}

	private IEnumerator SpriteFade()
	{
		float beginTime = Time.unscaledTime;
		switch (this.fadeType)
		{
		case ObjFader.FadeType.FadeOut:
			while (this.sr.color.a > 0.1f)
			{
				this.sr.color = Color.Lerp(this.defColor, this.targetColor, (Time.unscaledTime - beginTime) * this.fadeSpeed);
				yield return new WaitForSecondsRealtime(0.01f);
			}
			this.sr.color = this.targetColor;
			break;
		case ObjFader.FadeType.FadeIn:
			break;
		case ObjFader.FadeType.PingPong:
			break;
		case ObjFader.FadeType.Hide:
			// After hideTime seconds, HideSprite begins polling the parent's collider.
			base.Invoke("HideSprite", this.hideTime);
			break;
		}
		yield return null;
	}

	private IEnumerator ImageFade()
	{
		float beginTime = Time.unscaledTime;
		switch (this.fadeType)
		{
		case ObjFader.FadeType.FadeOut:
			while (this.img.color.a > 0.1f)
			{
				this.img.color = Color.Lerp(this.defColor, this.targetColor, (Time.unscaledTime - beginTime) * this.fadeSpeed);
				yield return new WaitForSecondsRealtime(0.01f);
			}
			this.img.color = this.targetColor;
			break;
		case ObjFader.FadeType.FadeIn:
			break;
		case ObjFader.FadeType.PingPong:
			break;
		}
		yield return null;
	}

	public void TextFadeOut()
	{
		this.fadeType = ObjFader.FadeType.FadeOut;
		// Starting the coroutine again takes a fresh beginTime, so the fade is timed from this
		// call.
		base.StartCoroutine("TextFade");
	}

	public void TextFadeIn()
	{
		this.fadeType = ObjFader.FadeType.FadeIn;
		base.StartCoroutine("TextFade");
	}

	private void HideSprite()
	{
		// Needs a parent with a Collider2D. The sprite is visible only while that collider is
		// enabled, and the method reschedules itself every 0.2 s, so the polling continues
		// indefinitely.
		if (base.transform.parent.GetComponent<Collider2D>().enabled)
		{
			base.GetComponent<SpriteRenderer>().enabled = true;
		}
		else
		{
			base.GetComponent<SpriteRenderer>().enabled = false;
		}
		base.Invoke("HideSprite", 0.2f);
	}

	[SerializeField]
	private ObjFader.ObjType objectType;

	[SerializeField]
	private ObjFader.FadeType fadeType;

	[SerializeField]
	private float pingPongDuration = 0.8f;

	/// <summary>
	/// Multiplier on elapsed seconds, so 1 / fadeSpeed is the fade length in seconds.
	/// </summary>
	[SerializeField]
	private float fadeSpeed = 0.1f;

	[SerializeField]
	private float hideTime = 3f;

	/// <summary>
	/// End colour of the fade-out and start colour of the fade-in; it doubles as the far end of the
	/// ping-pong.
	/// </summary>
	[SerializeField]
	private Color targetColor;

	/// <summary>
	/// Colour read from the component in Start, used as the other end of every lerp.
	/// </summary>
	private Color defColor;

	private Renderer rend;

	private Text txt;

	private SpriteRenderer sr;

	private Image img;

	private enum FadeType
	{
		FadeOut,
		FadeIn,
		PingPong,
		Hide
	}

	private enum ObjType
	{
		Sprite,
		Shader,
		Text,
		Image
	}
}
