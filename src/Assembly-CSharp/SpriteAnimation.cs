/*
 * Plays the frames of a SpriteAnimationClip on this object's Image, choosing a frame from the real
 * time elapsed divided by length. Play, or LateUpdate when AutoRun is set and isPlaying is false,
 * starts the Execute coroutine; LoopType decides what happens when a cycle ends. With IsRaising,
 * the RectTransform also starts one height below its anchor and slides up, and the loop ends when
 * y reaches 0; only that path raises OnAnimationFinished. Stop and Reset halt the coroutine, and
 * Stop can first show the last frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SpriteAnimation : MonoBehaviour
{
	public delegate void AnimationFinished(SpriteAnimation sender);

	public enum Direction
	{
		Forward,
		Backward
	}

	public enum LoopType
	{
		Once,
		Loop,
		PingPong
	}

	/// <summary>
	/// Source of frames; Execute exits at once when it is null or has no sprites.
	/// </summary>
	public SpriteAnimationClip clip;

	public SpriteAnimation.LoopType loopType = SpriteAnimation.LoopType.Loop;

	private Image target;

	private bool isRunning;

	private bool isPaused;

	private bool isPlaying;

	public bool skipToEndOnStop;

	/// <summary>
	/// Seconds for one pass through all frames.
	/// </summary>
	public float length;

	public bool AutoRun;

	private RectTransform recttrans;

	private float raise;

	public bool IsRaising;

	/// <summary>
	/// With IsRaising, the rise speed is 0.5/timer heights per second, so rising one full height
	/// takes 2 × timer seconds: timer 1 and height 200 give 100 px/s for 2 seconds.
	/// </summary>
	public float timer;

	public SpriteAnimation.Direction playDirection;

	public event SpriteAnimation.AnimationFinished OnAnimationFinished;

	public void DoAnimationFinished()
	{
		if (this.OnAnimationFinished != null)
		{
			this.OnAnimationFinished(this);
		}
	}

	/// <summary>
	/// Throws when the Image is missing. If a previous run is still marked running, its state is
	/// cleared and isPlaying is reset, so AutoRun can start a fresh run.
	/// </summary>
	private void OnEnable()
	{
		this.target = base.GetComponent<Image>();
		if (this.target == null)
		{
			throw new NullReferenceException("Animation target is NULL");
		}
		this.recttrans = (RectTransform)base.transform;
		if (this.isRunning)
		{
			this.Reset();
			this.isPlaying = false;
		}
	}

	/// <summary>
	/// Restarts playback each frame it is idle while AutoRun is set.
	/// </summary>
	public void LateUpdate()
	{
		if (this.AutoRun && !this.isPlaying)
		{
			this.Play();
		}
	}

	public void Play()
	{
		if (this.isPlaying)
		{
			this.Stop();
		}
		if (!base.enabled || !base.gameObject.activeSelf || !base.gameObject.activeInHierarchy)
		{
			return;
		}
		base.StartCoroutine(this.Execute());
	}

	public void Pause()
	{
		if (this.isRunning)
		{
			this.isPaused = true;
		}
	}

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
		// With skipToEndOnStop, the last frame is shown before the coroutine is halted.
		List<Sprite> sprites = (!(this.clip != null)) ? null : this.clip.Sprites;
		if (this.skipToEndOnStop && sprites != null)
		{
			this.setFrame(Mathf.Max(sprites.Count - 1, 0));
		}
		base.StopAllCoroutines();
		this.isRunning = false;
		this.isPaused = false;
	}

	private IEnumerator Execute()
	{
		if (this.clip == null || this.clip.Sprites == null || this.clip.Sprites.Count == 0)
		{
			yield break;
		}
		this.isRunning = true;
		this.isPlaying = true;
		this.isPaused = false;
		float startTime = Time.realtimeSinceStartup;
		// +1 plays forward from frame 0; -1 plays backward, starting on the last frame.
		int direction = (this.playDirection != SpriteAnimation.Direction.Forward) ? -1 : 1;
		int lastFrameIndex = (direction != 1) ? (this.clip.Sprites.Count - 1) : 0;
		if (this.IsRaising)
		{
			this.raise = 0f;
			this.recttrans.anchoredPosition = new Vector2(this.recttrans.anchoredPosition.x, -this.recttrans.rect.height);
		}
		this.setFrame(lastFrameIndex);
		// Without IsRaising, the loop only ends through the Once case below, or when Stop or Reset
		// halts it.
		while (!this.IsRaising || (this.IsRaising && this.recttrans.anchoredPosition.y < 0f))
		{
			yield return null;
			if (!this.isPaused)
			{
				if (this.IsRaising)
				{
					this.raise += 0.5f / this.timer * this.recttrans.rect.height * Time.deltaTime;
					this.recttrans.anchoredPosition = new Vector2(this.recttrans.anchoredPosition.x, this.recttrans.anchoredPosition.y + 0.5f / this.timer * this.recttrans.rect.height * Time.deltaTime);
				}
				int maxFrameIndex = this.clip.Sprites.Count - 1;
				float timeNow = Time.realtimeSinceStartup;
				float elapsed = timeNow - startTime;
				// With 5 sprites, length 1 and elapsed 0.6, the index is round(0.6 × 4) = 2;
				// played backward it maps to 4 - 2 = 2.
				int frameIndex = Mathf.RoundToInt(Mathf.Clamp01(elapsed / this.length) * maxFrameIndex);
				if (elapsed >= this.length)
				{
					switch (this.loopType)
					{
					case SpriteAnimation.LoopType.Once:
						// While still rising, Once keeps startTime, so the last frame holds until
						// the rise ends the loop.
						if (this.IsRaising)
						{
							break;
						}
						this.isRunning = false;
						yield break;
					case SpriteAnimation.LoopType.Loop:
						startTime = timeNow;
						frameIndex = 0;
						break;
					// PingPong flips direction and restarts from index 0, which the mapping below
					// turns into the last frame when now playing backward.
					case SpriteAnimation.LoopType.PingPong:
						startTime = timeNow;
						direction *= -1;
						frameIndex = 0;
						break;
					}
				}
				if (direction == -1)
				{
					frameIndex = maxFrameIndex - frameIndex;
				}
				// The sprite is only assigned when the index changes.
				if (lastFrameIndex != frameIndex)
				{
					lastFrameIndex = frameIndex;
					this.setFrame(frameIndex);
				}
			}
		}
		this.isRunning = false;
		if (this.IsRaising)
		{
			this.DoAnimationFinished();
		}
		yield break;
	}

	private void setFrame(int frameIndex)
	{
		List<Sprite> sprites = this.clip.Sprites;
		if (sprites.Count == 0)
		{
			return;
		}
		// Clamps the index into the clip so any value passed is safe to look up.
		frameIndex = Mathf.Max(0, Mathf.Min(frameIndex, sprites.Count - 1));
		if (this.target != null)
		{
			this.target.sprite = sprites[frameIndex];
		}
	}
}
