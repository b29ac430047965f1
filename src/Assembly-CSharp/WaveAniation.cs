/*
 * Flip-book animation for a RawImage from a horizontal strip of square frames, like
 * SpriteAnimationWrapTexture, that also shifts each frame's UV rect down by raise. raise grows
 * with playing time at 0.5/timer per second and is applied each time the frame index changes.
 * Execute drives the frame choice from real time, while loopType defaults to Once and AutoRun to
 * false, so a call to Play or setting AutoRun is needed to start it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WaveAniation : MonoBehaviour
{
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

	public Texture texture;

	public WaveAniation.LoopType loopType;

	private RawImage target;

	private bool isRunning;

	private bool isPaused;

	private bool isPlaying;

	public bool skipToEndOnStop;

	public float length;

	/// <summary>
	/// raise grows by 0.5/timer per second of play: timer 2 gives 0.25 per second, reaching a UV
	/// offset of 1 after 4 seconds.
	/// </summary>
	public float timer;

	private float raise;

	public bool AutoRun;

	private List<Vector2> clipoffset = new List<Vector2>();

	public WaveAniation.Direction playDirection;

	private void OnEnable()
	{
		this.clipoffset.Clear();
		// Frame count is width divided by height, as in SpriteAnimationWrapTexture; texture must
		// be set before enabling.
		int frameCount = this.texture.width / this.texture.height;
		for (int i = 0; i < frameCount; i++)
		{
			this.clipoffset.Add(new Vector2(i * 1f / frameCount, 0f));
		}
		this.target = base.GetComponent<RawImage>();
		if (this.target == null)
		{
			throw new NullReferenceException("Animation target is NULL");
		}
		// Clears the state of a run still marked running so AutoRun can start fresh.
		if (this.isRunning)
		{
			this.Reset();
			this.isPlaying = false;
		}
	}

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
		if (this.skipToEndOnStop && this.texture != null)
		{
			// The final frame shown on stop uses a fixed vertical offset of 0.5.
			this.setFrame(Mathf.Max(this.clipoffset.Count - 1, 0), 0.5f);
		}
		base.StopAllCoroutines();
		this.isRunning = false;
		this.isPaused = false;
	}

	private IEnumerator Execute()
	{
		if (this.target == null || this.texture == null || this.clipoffset.Count == 0)
		{
			yield break;
		}
		this.isRunning = true;
		this.isPlaying = true;
		this.isPaused = false;
		// Each run starts its vertical offset from zero.
		this.raise = 0f;
		float startTime = Time.realtimeSinceStartup;
		int direction = (this.playDirection != WaveAniation.Direction.Forward) ? -1 : 1;
		int lastFrameIndex = (direction != 1) ? (this.clipoffset.Count - 1) : 0;
		// The first frame is drawn at offset 0.5; later frames use the accumulated raise.
		this.setFrame(lastFrameIndex, 0.5f);
		for (;;)
		{
			yield return null;
			if (!this.isPaused)
			{
				// raise uses scaled Time.deltaTime, while frame timing uses real time.
				this.raise += 0.5f / this.timer * Time.deltaTime;
				int maxFrameIndex = this.clipoffset.Count - 1;
				float timeNow = Time.realtimeSinceStartup;
				float elapsed = timeNow - startTime;
				int frameIndex = Mathf.RoundToInt(Mathf.Clamp01(elapsed / this.length) * maxFrameIndex);
				// Once ends the run on the frame last drawn; Loop and PingPong restart timing
				// without resetting raise.
				if (elapsed >= this.length)
				{
					switch (this.loopType)
					{
					case WaveAniation.LoopType.Once:
						this.isRunning = false;
						yield break;
					case WaveAniation.LoopType.Loop:
						startTime = timeNow;
						frameIndex = 0;
						break;
					case WaveAniation.LoopType.PingPong:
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
				// The uvRect is only rewritten when the frame index changes, so the vertical shift
				// moves in steps with the frames.
				if (lastFrameIndex != frameIndex)
				{
					lastFrameIndex = frameIndex;
					this.setFrame(frameIndex, this.raise);
				}
			}
		}
	}

	private void setFrame(int frameIndex, float raiseHeight)
	{
		List<Vector2> offsets = this.clipoffset;
		if (offsets.Count == 0)
		{
			return;
		}
		frameIndex = Mathf.Max(0, Mathf.Min(frameIndex, offsets.Count - 1));
		if (this.target != null)
		{
			this.target.texture = this.texture;
			// Example: 4 frames, frame 1 and raise 0.3 give Rect(0.25, -0.3, 0.25, 1).
			this.target.uvRect = new Rect(offsets[frameIndex].x, offsets[frameIndex].y - raiseHeight, 1f / offsets.Count, 1f);
		}
	}
}
