/*
 * Animates how much of the required Image is filled, from empty up to a target fraction over a set
 * number of seconds, on a coroutine started by Play. Play stops an earlier run, then
 * ExecuteDistance puts the image in Filled mode and maps fillstyle and positiveDirection onto its
 * fill method and its origin or clockwise flag. Each frame it raises fillAmount from the real time
 * since the run began. Stop and Reset halt the coroutine without any event. A run that completes
 * raises OnAnimationFinished, and a target of exactly 1 first switches the image back to Sliced.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class FillSpriteAnimation : MonoBehaviour
{
	/// <summary>
	/// Handler signature for the finish event; sender is the component whose fill completed.
	/// </summary>
	public delegate void FillSpriteAnimationFinished(FillSpriteAnimation sender);

	/// <summary>
	/// Each value is applied as the Image.FillMethod of the same name in ExecuteDistance.
	/// </summary>
	public enum FillStyle
	{
		Horizontal,
		Vertical,
		Radial90,
		Radial180,
		Radial360
	}

	/// <summary>
	/// Fetched in OnEnable and fetched again in ExecuteDistance if it is null at that point.
	/// </summary>
	private Image target;

	/// <summary>
	/// True from the start of a run until Stop or Reset; Pause, Stop and Reset do nothing while it
	/// is false.
	/// </summary>
	private bool isRunning;

	private bool isPaused;

	/// <summary>
	/// Set when a run starts; Play checks it to call Stop before starting another run.
	/// </summary>
	private bool isPlaying;

	public FillSpriteAnimation.FillStyle fillstyle;

	/// <summary>
	/// For Horizontal and Vertical, true selects fill origin 0 and false origin 1; for the radial
	/// styles it is used directly as the clockwise flag.
	/// </summary>
	public bool positiveDirection;

	public event FillSpriteAnimation.FillSpriteAnimationFinished OnAnimationFinished;

	/// <summary>
	/// Invokes OnAnimationFinished with this component, or does nothing when no handler is
	/// attached.
	/// </summary>
	public void DoAnimationFinished()
	{
		if (this.OnAnimationFinished != null)
		{
			this.OnAnimationFinished(this);
		}
	}

	/// <summary>
	/// Fails at once when the RequireComponent Image is missing, rather than at the first fill
	/// update.
	/// </summary>
	private void OnEnable()
	{
		this.target = base.GetComponent<Image>();
		if (this.target == null)
		{
			throw new NullReferenceException("Animation target is NULL");
		}
	}

	/// <summary>
	/// Full fill (target 1) over one second with smooth, unstepped progress.
	/// </summary>
	public void Play()
	{
		this.Play(1f, 1f);
	}

	public void Play(float val, float length)
	{
		this.Play(val, length, 0);
	}

	/// <summary>
	/// val is the final fill, clamped to 0..1; length is in seconds; steps 0 gives a smooth fill,
	/// positive steps quantise it, negative steps scale the time so val is reached exactly at
	/// length. While disabled or inactive it returns without starting, so no finish event fires.
	/// </summary>
	public void Play(float val, float length, int steps)
	{
		if (this.isPlaying)
		{
			this.Stop();
		}
		if (!base.enabled || !base.gameObject.activeSelf || !base.gameObject.activeInHierarchy)
		{
			return;
		}
		base.StartCoroutine(this.ExecuteDistance(val, length, steps));
	}

	public void Pause()
	{
		if (this.isRunning)
		{
			this.isPaused = true;
		}
	}

	/// <summary>
	/// Same effect as Stop: halts every coroutine on this component and clears the flags, leaving
	/// the fill where it stopped.
	/// </summary>
	public void Reset()
	{
		if (!this.isRunning)
		{
			return;
		}
		base.StopAllCoroutines();
		this.isRunning = false;
		this.isPaused = false;
	}

	public void Stop()
	{
		if (!this.isRunning)
		{
			return;
		}
		base.StopAllCoroutines();
		this.isRunning = false;
		this.isPaused = false;
	}

	private IEnumerator ExecuteDistance(float val, float length, int steps)
	{
		// Clamp val into 0..1 so fillAmount never leaves the valid range.
		val = Mathf.Min(val, 1f);
		val = Mathf.Max(val, 0f);
		this.isRunning = true;
		this.isPlaying = true;
		this.isPaused = false;
		// Real time since startup, so the fill advances independently of Time.timeScale.
		float startTime = Time.realtimeSinceStartup;
		float elapsed = 0f;
		this.target = ((!(this.target == null)) ? this.target : base.GetComponent<Image>());
		// fillAmount only affects the drawn image in Filled mode.
		this.target.type = Image.Type.Filled;
		switch (this.fillstyle)
		{
		case FillSpriteAnimation.FillStyle.Horizontal:
			this.target.fillMethod = Image.FillMethod.Horizontal;
			if (this.positiveDirection)
			{
				this.target.fillOrigin = 0;
			}
			else
			{
				this.target.fillOrigin = 1;
			}
			break;
		case FillSpriteAnimation.FillStyle.Vertical:
			this.target.fillMethod = Image.FillMethod.Vertical;
			if (this.positiveDirection)
			{
				this.target.fillOrigin = 0;
			}
			else
			{
				this.target.fillOrigin = 1;
			}
			break;
		case FillSpriteAnimation.FillStyle.Radial90:
			this.target.fillMethod = Image.FillMethod.Radial90;
			this.target.fillClockwise = this.positiveDirection;
			break;
		case FillSpriteAnimation.FillStyle.Radial180:
			this.target.fillMethod = Image.FillMethod.Radial180;
			this.target.fillClockwise = this.positiveDirection;
			break;
		case FillSpriteAnimation.FillStyle.Radial360:
			this.target.fillMethod = Image.FillMethod.Radial360;
			this.target.fillClockwise = this.positiveDirection;
			break;
		}
		bool finished = false;
		// Ends when elapsed reaches length or when a branch below reaches val early.
		while (elapsed < length && !finished)
		{
			// Waits one frame before each update, so the first change is visible a frame after
			// Play.
			yield return null;
			// While paused, elapsed and fillAmount stay untouched but the loop keeps waiting.
			if (!this.isPaused)
			{
				elapsed = Time.realtimeSinceStartup - startTime;
				if (steps == 0)
				{
					// Fills at a rate of 1/length and stops at val: with val 0.5 and length 2,
					// elapsed 0.8 draws 0.4, and elapsed 1.2 gives 0.6, so 0.5 is drawn and the
					// loop ends.
					float curval = elapsed / length;
					if (curval <= val)
					{
						this.target.fillAmount = curval;
					}
					else
					{
						this.target.fillAmount = val;
						finished = true;
					}
				}
				else if (steps > 0)
				{
					steps = Mathf.Abs(steps);
					// curval becomes the count of whole steps done: with steps 4, length 2, val 1
					// and elapsed 1.3, 0.65 × 4 = 2.6 truncates to 2, so the fill is 2/4 × 1 =
					// 0.5.
					float curval = elapsed / length;
					curval = (int)(curval * steps);
					if (curval <= steps)
					{
						this.target.fillAmount = curval / steps * val;
					}
					else
					{
						this.target.fillAmount = val;
						finished = true;
					}
				}
				else
				{
					// Scaled by val so the fill reaches val at length: val 0.5, length 2, elapsed
					// 1 gives 0.25.
					float curval = elapsed / length * val;
					if (curval <= val)
					{
						this.target.fillAmount = curval;
					}
					else
					{
						this.target.fillAmount = val;
						finished = true;
					}
				}
			}
		}
		// Only a full fill is returned to Sliced; partial fills stay Filled so the partial amount
		// stays visible.
		if (val == 1f)
		{
			this.target.type = Image.Type.Sliced;
		}
		// Fires only after the loop completes; Stop and Reset end the coroutine before this point.
		this.DoAnimationFinished();
		yield break;
	}
}
