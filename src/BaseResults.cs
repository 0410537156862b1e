/*
 * Shows a results panel: Activate plays an optional intro, and Complete runs a coroutine that
 * waits up to PostCompleteWait seconds or until a new left-button press. It then fires
 * OnResultsComplete and, when PlayOutro is set, plays the outro or hides the object.
 */
using System.Collections;
using UnityEngine;

public class BaseResults : MonoBehaviour {
	
	public UIAnimSequence IntroSequence, OutroSequence;
	public bool IsActive { get; private set; }
	public bool PlayOutro { get; private set; }
	protected GameSessionModel GameSession;
	public float PostCompleteWait = 1.5f;
	
	public readonly Command OnResultsComplete = new Command();
	
	public virtual void Init(GameSessionModel gameSessionModel)
	{
		GameSession = gameSessionModel;
	}

	public virtual void Activate(bool playOut = true)
	{
		PlayOutro = playOut;
		gameObject.SetActive(true);
		IsActive = true;
		if (IntroSequence != null)
		{
			IntroSequence.OnTriggerSequence();
		}
	}

	public virtual void Complete()
	{
		IsActive = false;
		this.StartProfiledCoroutine("CompleteSequence", CompleteSequence());
	}

	protected IEnumerator CompleteSequence()
	{
		float duration = 0;
		bool canSkip = false;

		if(PlayOutro)
		{
			while(duration < PostCompleteWait)
			{
				duration += Time.deltaTime;

				// A press must first be released before it can skip, so a button already held when
				// the wait begins does not cut it short.
				if(!canSkip && !Input.GetMouseButton(0))
				{
					canSkip = true;
				}

				if(canSkip && Input.GetMouseButton(0))
				{
					break;
				}

				yield return null;
			}
		}

		OnResultsComplete.Fire();

		if(PlayOutro)
		{
			if (OutroSequence != null)
			{
				OutroSequence.OnTriggerSequence();
			}
			else
			{
				gameObject.SetActive(false);
			}
		}
	}
}
