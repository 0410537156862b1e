/*
 * Base for dialogs. Awake plays the in transition, Start logs an app view, and Close plays the out
 * transition and then destroys the object. Each transition uses the dialog's UIAnimSequence if one
 * is set; otherwise it waits a fixed quarter second. Subclasses can opt into closing with Escape,
 * which works only for RootUI's current dialog. ShowQueued lets a sequence step open a dialog and
 * optionally wait for it to close.
 */
using System;
using System.Collections;
using com.torvinex.unityui;
using UnityEngine;

public class BaseDialog : MonoBehaviour
{
    public UIAnimSequence TransitionIn, TransitionOut;
    // Used when the dialog has no sequence for a transition.
    const float TransitionTime = 0.25f;

    public bool IsClosed { get; private set; }
    public bool IsTransitioning { get; private set; }

    protected virtual bool CanCloseFromEscKey
    {
        get { return false; }
    }

    protected virtual string AppViewName
    {
        get { return GetType().Name; }
    }

    protected virtual void Awake()
    {
        StartCoroutine(Transition(TransitionIn, false));
    }

    protected virtual void Start()
    {
        PangolinAnalytics.TrackAppView(AppViewName);
    }

    void Update()
    {
        // The && short-circuits, so the parent RootUI lookup runs only after the cheaper checks
        // pass.
        if (CanCloseFromEscKey && !IsClosed && Input.GetKeyDown(KeyCode.Escape) && GetComponentInParent<RootUI>().Dialogs.CurrentDialog == this)
        {
            Close();
        }
    }

    IEnumerator Transition(UIAnimSequence sequence, bool closing)
    {
        IsTransitioning = true;
        if (sequence)
        {
            sequence.OnTriggerSequence();
            while (sequence.IsPlaying())
            {
                yield return null;
            }
        }
        else
        {
            // Advances by scaled frame time. For example, at 60 fps about 15 frames pass.
            for (float t = 0f; t < TransitionTime; t += Time.deltaTime)
            {
                yield return null;
            }
        }
        IsTransitioning = false;
        if (closing)
        {
            Destroy(gameObject);
        }
        else
        {
            // Only an opening transition reaches this hook.
            OnTransitionInComplete();
        }
    }

    protected virtual void OnTransitionInComplete()
    {
    }

    protected bool IsTransitionActive()
    {
        // Also true while RootUI's screen transition is running.
        return IsTransitioning || App.Instance.RootUI.Transitions.Transitioning;
    }

    public virtual void Close()
    {
        if (!IsClosed)
        {
            IsClosed = true;
            // Stops a running in transition, so OnTransitionInComplete never fires on a dialog
            // that is closing.
            StopAllCoroutines();
            StartCoroutine(Transition(TransitionOut, true));
        }
    }

    // Without the out transition: the screen behind is being replaced.
    public void CloseImmediate()
    {
        // IsClosed is set at once, so waiting ShowQueued steps and the Escape check see the dialog
        // as closed before Destroy takes effect at frame end.
        IsClosed = true;
        Destroy(gameObject);
    }

    // A sequence-runner step that shows the dialog and, if asked, holds the runner until it closes.
    protected static IEnumerator ShowQueued<T>(string prefabPath, Action<T> setup, bool waitForClose) where T : BaseDialog
    {
        T dialog = App.Instance.RootUI.AddDialogPrefab(Resources.Load<T>(prefabPath));
        setup(dialog);
        // Ends when the dialog closes or is destroyed. With waitForClose false, the step finishes
        // right after setup.
        while (waitForClose && dialog && !dialog.IsClosed)
        {
            yield return null;
        }
    }
}
