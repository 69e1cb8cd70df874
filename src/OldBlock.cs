/*
 * Handles a block that, when struck by an object carrying requiredTag, fades out, grows and then
 * deactivates, and that animates back to its stored colour and scale whenever it is re-enabled.
 * destroying stops a second hit from restarting the fade. iWantToBeSure is a timeout flag: each
 * animation cancels any pending MakeItSure, clears the flag and schedules MakeItSure again, so its
 * loop breaks after a fixed time even if its threshold is never reached. The static
 * recentlyRecovered is shared by every OldBlock. Warn plays a grow-and-shrink pulse and afterwards
 * calls MakeSapanGreatAgain on the TouchControl.
 */
using System.Collections;
using UnityEngine;

public class OldBlock : MonoBehaviour
{
	private void Awake()
	{
		this.tf = base.transform;
		this.sr = this.tf.GetComponent<SpriteRenderer>();
		this.coll2D = this.tf.GetComponent<Collider2D>();
		// Requires a scene object named "Touch Control" carrying TouchControl.
		this.touchControl = GameObject.Find("Touch Control").GetComponent<TouchControl>();
		this.defaultScale = this.tf.localScale;
		this.defaultColor = this.sr.color;
		// An empty serialized tag falls back to the requiredTag of the TargetScript on the object
		// named "Target".
		if (this.requiredTag == string.Empty)
		{
			this.requiredTag = GameObject.Find("Target").GetComponent<TargetScript>().requiredTag;
		}
	}

	private void Start()
	{
		// A MovingBlock component also marks the block as moving, which makes recovery snap
		// instead of animate.
		if (base.GetComponent<MovingBlock>() != null)
		{
			this.moving = true;
		}
	}

	private void OnCollisionEnter2D(Collision2D coll)
	{
		if (coll.gameObject.CompareTag(this.requiredTag) && !this.destroying)
		{
			base.StartCoroutine("DestroySlowlyButPainful");
		}
	}

	private void OnEnable()
	{
		// Stops any destroy or pulse coroutine in progress so it cannot fight the recovery
		// animation.
		base.StopAllCoroutines();
		base.StartCoroutine("OkIMissYouComeBackHere");
	}

	public void Warn()
	{
		base.StartCoroutine("CmonImHerePleaseDontForgetMe");
	}

	private void MakeItSure()
	{
		this.iWantToBeSure = true;
	}

	private IEnumerator DestroySlowlyButPainful()
	{
		this.destroying = true;
		base.StopCoroutine("OkIMissYouComeBackHere");
		// Cancels a pending MakeItSure left by an earlier animation, so this fade is not cut short
		// by a stale timeout; the fresh one ends it after 1.5 s.
		base.CancelInvoke("MakeItSure");
		this.iWantToBeSure = false;
		base.Invoke("MakeItSure", 1.5f);
		// Clears the shared flag for all blocks; if it becomes true again before the fade ends,
		// this block restores itself instead of deactivating.
		OldBlock.recentlyRecovered = false;
		this.coll2D.enabled = false;
		while (this.sr.color.a > 0.1f)
		{
			// Each 0.02 s step lowers alpha by colorFadeSpeed and adds sizeFadeSpeed to every
			// scale axis. With 0.2 and a starting alpha of 1, alpha goes 0.8, 0.6, 0.4, 0.2 and
			// then about 0, so the fade takes five steps and the scale grows by 0.05.
			this.sr.color = new Color(this.sr.color.r, this.sr.color.g, this.sr.color.b, this.sr.color.a - this.colorFadeSpeed);
			this.tf.localScale = new Vector3(this.tf.localScale.x + this.sizeFadeSpeed, this.tf.localScale.y + this.sizeFadeSpeed, this.tf.localScale.z + this.sizeFadeSpeed);
			yield return new WaitForSeconds(0.02f);
			if (this.iWantToBeSure)
			{
				break;
			}
		}
		this.sr.color = new Color(this.sr.color.r, this.sr.color.g, this.sr.color.b, 0f);
		if (OldBlock.recentlyRecovered)
		{
			base.StartCoroutine("OkIMissYouComeBackHere");
		}
		else
		{
			base.gameObject.SetActive(false);
		}
		this.destroying = false;
	}

	private IEnumerator OkIMissYouComeBackHere()
	{
		// Non-moving blocks ease colour and scale toward their defaults, closing a deltaTime × 6
		// fraction of the gap per step. The easing stops when the scale is within 0.01 of the
		// default or after 1.5 s; both paths end by snapping to the defaults.
		if (!this.moving)
		{
			this.coll2D.enabled = true;
			base.CancelInvoke("MakeItSure");
			this.iWantToBeSure = false;
			base.Invoke("MakeItSure", 1.5f);
			while (Vector3.Distance(this.tf.localScale, this.defaultScale) > 0.01f)
			{
				this.sr.color = Color.Lerp(this.sr.color, this.defaultColor, Time.deltaTime * 6f);
				this.tf.localScale = Vector3.Lerp(this.tf.localScale, this.defaultScale, Time.deltaTime * 6f);
				yield return new WaitForSeconds(0.02f);
				if (this.iWantToBeSure)
				{
					break;
				}
			}
		}
		this.sr.color = this.defaultColor;
		this.tf.localScale = this.defaultScale;
		this.coll2D.enabled = true;
	}

	private IEnumerator CmonImHerePleaseDontForgetMe()
	{
		// The collider stays off during the pulse.
		this.coll2D.enabled = false;
		base.CancelInvoke("MakeItSure");
		this.iWantToBeSure = false;
		base.Invoke("MakeItSure", 0.8f);
		// The growth speed starts at a tenth of sizeFadeSpeed and rises by a sixteenth each step.
		// Because all three axes grow, the distance is the per-axis growth × √3, so with 0.01 the
		// grow phase ends after about 13 steps, when about 0.06 has been added per axis.
		float speed = this.sizeFadeSpeed / 10f;
		while (Vector3.Distance(this.tf.localScale, this.defaultScale) < 0.1f)
		{
			this.tf.localScale = new Vector3(this.tf.localScale.x + speed, this.tf.localScale.y + speed, this.tf.localScale.z + speed);
			speed += this.sizeFadeSpeed / 16f;
			yield return new WaitForSeconds(0.02f);
			if (this.iWantToBeSure)
			{
				break;
			}
		}
		base.CancelInvoke("MakeItSure");
		this.iWantToBeSure = false;
		base.Invoke("MakeItSure", 0.8f);
		// The shrink phase slows the speed by the same step, then stops within 0.005 of the
		// default or after 0.8 s.
		while (Vector3.Distance(this.tf.localScale, this.defaultScale) > 0.005f)
		{
			this.tf.localScale = new Vector3(this.tf.localScale.x - speed, this.tf.localScale.y - speed, this.tf.localScale.z - speed);
			speed -= this.sizeFadeSpeed / 16f;
			yield return new WaitForSeconds(0.02f);
			if (this.iWantToBeSure)
			{
				break;
			}
		}
		this.tf.localScale = this.defaultScale;
		this.coll2D.enabled = true;
		// The 0.3 s delay runs before the TouchControl call.
		base.Invoke("MakeSapanGreatAgainRef", 0.3f);
	}

	private void MakeSapanGreatAgainRef()
	{
		// Cancels every pending Invoke on this component, including any leftover MakeItSure.
		base.CancelInvoke();
		this.touchControl.MakeSapanGreatAgain();
	}

	/// <summary>
	/// Static, so it is shared across all OldBlock instances.
	/// </summary>
	public static bool recentlyRecovered;

	[SerializeField]
	private string requiredTag;

	[SerializeField]
	private float colorFadeSpeed = 0.2f;

	[SerializeField]
	private float sizeFadeSpeed = 0.01f;

	[SerializeField]
	private bool moving;

	private Transform tf;

	private SpriteRenderer sr;

	private Vector3 defaultScale;

	private Color defaultColor;

	private Collider2D coll2D;

	private TouchControl touchControl;

	private bool destroying;

	private bool iWantToBeSure;
}
