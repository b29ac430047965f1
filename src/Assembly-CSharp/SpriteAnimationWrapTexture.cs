/*
 * Flip-book animation for a RawImage from a horizontal strip texture of square frames. OnEnable
 * splits the strip by dividing width by height and stores each frame's left UV offset. Execute
 * picks a frame from the real time elapsed divided by length, with Once, Loop or PingPong at the
 * end of a cycle, and setFrame narrows the RawImage's uvRect to that frame's slice. AutoRun
 * defaults to true, so LateUpdate starts playback on its own.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SpriteAnimationWrapTexture : MonoBehaviour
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

	public SpriteAnimationWrapTexture.LoopType loopType = SpriteAnimationWrapTexture.LoopType.Loop;

	private RawImage target;

	private bool isRunning;

	private bool isPaused;

	private bool isPlaying;

	public bool skipToEndOnStop;

	public float length;

	/// <summary>
	/// Defaults to true, so the strip plays as soon as the component is active.
	/// </summary>
	public bool AutoRun = true;

	/// <summary>
	/// Left UV coordinate of each frame, rebuilt on every OnEnable.
	/// </summary>
	private List<Vector2> clipoffset = new List<Vector2>();

	public bool isEmotion;

	public SpriteAnimationWrapTexture.Direction playDirection;

	private void OnEnable()
	{
		this.clipoffset.Clear();
		// Integer division: a 512×128 texture gives 4 frames at offsets 0, 0.25, 0.5 and 0.75.
		// texture must be assigned before enabling; a texture narrower than it is tall gives no
		// frames, and Execute then exits at once.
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
		// isEmotion scales the image uniformly to half of dp2px(1).
		if (this.isEmotion)
		{
			((RectTransform)this.target.transform).localScale = Vector3.one * Global.dp2px(1f) * 0.5f;
		}
		// Clears the state of a run still marked running so AutoRun can restart cleanly.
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
		// Shows the final frame before halting when skipToEndOnStop is set.
		if (this.skipToEndOnStop && this.texture != null)
		{
			this.setFrame(Mathf.Max(this.clipoffset.Count - 1, 0));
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
		float startTime = Time.realtimeSinceStartup;
		int direction = (this.playDirection != SpriteAnimationWrapTexture.Direction.Forward) ? -1 : 1;
		int lastFrameIndex = (direction != 1) ? (this.clipoffset.Count - 1) : 0;
		this.setFrame(lastFrameIndex);
		// Runs until the Once case exits or Stop or Reset halts the coroutine; no finish event
		// exists here.
		for (;;)
		{
			yield return null;
			if (!this.isPaused)
			{
				int maxFrameIndex = this.clipoffset.Count - 1;
				float timeNow = Time.realtimeSinceStartup;
				float elapsed = timeNow - startTime;
				// Same timing as SpriteAnimation: 4 frames, length 2 and elapsed 1 give round(0.5
				// × 3) = 2.
				int frameIndex = Mathf.RoundToInt(Mathf.Clamp01(elapsed / this.length) * maxFrameIndex);
				if (elapsed >= this.length)
				{
					switch (this.loopType)
					{
					// Once leaves whichever frame was last drawn on screen.
					case SpriteAnimationWrapTexture.LoopType.Once:
						this.isRunning = false;
						yield break;
					case SpriteAnimationWrapTexture.LoopType.Loop:
						startTime = timeNow;
						frameIndex = 0;
						break;
					case SpriteAnimationWrapTexture.LoopType.PingPong:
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
				if (lastFrameIndex != frameIndex)
				{
					lastFrameIndex = frameIndex;
					this.setFrame(frameIndex);
				}
			}
		}
	}

	private void setFrame(int frameIndex)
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
			// The slice is 1/count wide and full height: 4 frames and frame 2 give Rect(0.5, 0,
			// 0.25, 1).
			this.target.uvRect = new Rect(offsets[frameIndex].x, offsets[frameIndex].y, 1f / offsets.Count, 1f);
		}
	}
}
