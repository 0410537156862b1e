/*
 * Each trigger builds a fresh paused DOTween sequence and plays it: the wait, then a callback that
 * activates the Show objects at scale 0 while the Hide objects stay, then a tween of the scale to
 * 1, then a final pose that deactivates Hide, and then the completion event. Reset kills the
 * sequence and restores the starting pose. Skip kills it and jumps to the end, still firing the
 * event.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

// After Delay the Show objects appear, scaling up from 0 over Duration; then the Hide objects go.
public class UIAnimSequence : MonoBehaviour
{
    public class SequenceEvents
    {
        public readonly UnityEvent OnSequenceComplete = new UnityEvent();
    }

    public string Name;
    public float Delay, Duration = 0.3f;
    public GameObject[] Show = new GameObject[0], Hide = new GameObject[0];

    public SequenceEvents Events { get; } = new SequenceEvents();
    public Sequence Sequence { get; private set; }

    public static void OnTriggerSequence(GameObject target, string name)
    {
        // Inactive children are searched too, and every sequence with that name is triggered.
        foreach (UIAnimSequence sequence in target.GetComponentsInChildren<UIAnimSequence>(true))
        {
            if (sequence.Name == name)
            {
                sequence.OnTriggerSequence();
            }
        }
    }

    public void OnTriggerSequence()
    {
        PreloadSequence(true);
        Sequence.Play();
    }

    // Builds the sequence paused; applyStartPose puts the objects in their state before it.
    public void PreloadSequence(bool applyStartPose)
    {
        if (applyStartPose)
        {
            Reset();
        }
        float scale = 0f;
        // The local scale is captured by the tween's getter and setter, so each step rebuilds the
        // pose from it.
        Sequence = DOTween.Sequence().AppendInterval(Delay).AppendCallback(() => SetPose(true, true, 0f));
        // With a zero duration there is no tween, and the objects go straight from scale 0 to 1.
        if (Duration > 0f)
        {
            Sequence.Append(DOTween.To(() => scale, x => SetPose(true, true, scale = x), 1f, Duration));
        }
        Sequence.AppendCallback(() => SetPose(true, false, 1f)).OnComplete(Events.OnSequenceComplete.Invoke).Pause();
    }

    public void Skip()
    {
        Sequence?.Kill();
        SetPose(true, false, 1f);
        Events.OnSequenceComplete.Invoke();
    }

    public void Reset()
    {
        Sequence?.Kill();
        SetPose(false, true, 1f);
    }

    public bool IsPlaying()
    {
        return Sequence != null && Sequence.IsPlaying();
    }

    void SetPose(bool shown, bool hidden, float scale)
    {
        foreach (GameObject go in Show)
        {
            go.SetActive(shown);
            go.transform.localScale = new Vector3(scale, scale, scale);
        }
        foreach (GameObject go in Hide)
        {
            go.SetActive(hidden);
        }
    }
}
