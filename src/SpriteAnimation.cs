/*
 * Plays a frame-by-frame sprite animation on the required SpriteRenderer at a set FPS, optionally
 * fading alpha in at the start. Update counts elapsed time down against Timer and steps frames in
 * a loop so long frames catch up. At the end of the list it either loops, releases itself to the
 * pool, or disables itself, depending on Loops and DestroyOnComplete. Reset restarts everything
 * and runs on pool awake and, when ResetOnEnable is set, on enable.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using com.torvinex.utils;


[RequireComponent(typeof(SpriteRenderer))]
public class SpriteAnimation : MonoBehaviour, IPoolableGameObject
{
	[SerializeField]
	private float FPS = 30f;
	[SerializeField]
	private List<Sprite> Sprites;
	/// <summary>
	/// -1 loops forever; otherwise the total number of passes is Loops + 1, so 0 plays once and 2
	/// plays three times before completion.
	/// </summary>
	[SerializeField]
	private int Loops;
	[SerializeField]
	private bool DestroyOnComplete;
	[SerializeField]
	private bool ResetOnEnable;
	[SerializeField]
	private float FadeInDuration;

	private int Frame;
	private int LoopCount;
	private SpriteRenderer Sprite;
	private float Timer;
	private float TimeActive;

	public PooledGameObject PooledObject { get; private set; }
	private float Interval
	{
		// At 30 FPS this is about 0.033 s; a change made through SetFPS is used from the next
		// Timer refill onward.
		get { return 1f / FPS; }
	}

	protected void Awake()
	{
		Sprite = GetComponent<SpriteRenderer>();
	}

	protected void OnEnable()
	{
		if (ResetOnEnable)
		{
			Reset();
		}
	}

	public void Reset()
	{
		TimeActive = 0f;
		Timer = Interval;
		LoopCount = 0;
		Frame = 0;
		Sprite.sprite = Sprites[0];
		// Re-enables the component in case an earlier run disabled itself on completion.
		enabled = true;
	}

	protected void Update()
	{
		TimeActive += Time.deltaTime;

		// Checks the previous frame's TimeActive, so the frame that crosses FadeInDuration still
		// clamps alpha to 1; with a 0.5 s fade, 0.25 s active gives alpha 0.5.
		if (FadeInDuration > 0f && TimeActive - Time.deltaTime < FadeInDuration)
		{
			Color color = Sprite.color;
			color.a = Mathf.Clamp01(TimeActive / FadeInDuration);
			Sprite.color = color;
		}

		Timer -= Time.deltaTime;

		// If one frame's deltaTime covers three intervals, three frames are stepped here and the
		// leftover time stays in Timer.
		while (Timer <= 0f)
		{
			Timer += Interval;

			// Set the current sprite
			Sprite.sprite = Sprites[Frame];

			// Advance to the next sprite
			Frame += 1;

			// Have we gone too far?
			if (Frame >= Sprites.Count)
			{
				// Wrap back round to the first frame
				Frame -= Sprites.Count;

				if (LoopsInfinitely || LoopCount < Loops)
				{
					// Update the loop counter
					LoopCount++;
				}
				else if (DestroyOnComplete)
				{
					// Release returns early so no further frames are set on a pooled-away object.
					GameObjectPool.Release(this);
					return;
				}
				else
				{
					// Disable the component
					enabled = false;
					return;
				}
			}
		}
	}

	public bool LoopsInfinitely { get { return Loops == -1; } }

	#region IPoolableGameObject
	public void OnPoolAwake()
	{
		if(PooledObject == null)
		{
			PooledObject = GetComponent<PooledGameObject>();
		}

		Reset();
	}

	public void OnPoolSleep()
	{

	}

	public int GetFrameCount()
	{
		return Sprites.Count;
	}

	public void SetFPS(float fps)
	{
		FPS = fps;
	}
	#endregion
	#region IPoolableGameObject impl
	GameObject IPoolableGameObject.gameObject
	{
		get { return this.gameObject; }
	}
	#endregion
}
