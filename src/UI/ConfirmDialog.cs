/*
 * A yes/no dialog queued on the app's sequence runner. AppendSequence waits until the runner
 * reaches it, then shows the prefab at PrefabPath, and Setup keeps the parameters and fills in the
 * texts. Confirm and Cancel both close the dialog first and then run their callback, if one is
 * set.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ConfirmDialog : BaseDialog
{
    public class Parameters
    {
        public string Message, ConfirmText, PrefabPath, DebugName;
        public Action OnConfirm, OnCancel;

        public Parameters(string message, string confirmText, Action onConfirm, Action onCancel, string prefabPath, string debugName = null)
        {
            Message = message;
            ConfirmText = confirmText;
            OnConfirm = onConfirm;
            OnCancel = onCancel;
            PrefabPath = prefabPath;
            DebugName = debugName;
        }
    }

    public Text MessageText, ConfirmText;
    public GameObject CancelButton;
    Parameters parameters;

    public string DebugName
    {
        get { return parameters.DebugName; }
    }

    // Without a cancel button (the ban notice) it cannot be dismissed.
    protected override bool CanCloseFromEscKey
    {
        get { return CancelButton; }
    }

    public static void AppendSequence(Parameters parameters)
    {
        // The parameters object is captured here and handed to Setup once the queued dialog is
        // shown.
        App.Instance.SequenceRunner.QueueAppend(() => ShowQueued<ConfirmDialog>(parameters.PrefabPath, d => d.Setup(parameters), true));
    }

    void Setup(Parameters p)
    {
        parameters = p;
        // An empty string leaves the prefab's own text in place.
        if (MessageText && p.Message != "")
        {
            MessageText.text = p.Message;
        }
        if (ConfirmText && p.ConfirmText != "")
        {
            ConfirmText.text = p.ConfirmText;
        }
    }

    public void Confirm()
    {
        Close();
        // OnConfirm and OnCancel may be null; the ?. operator skips a missing callback.
        parameters.OnConfirm?.Invoke();
    }

    public void Cancel()
    {
        Close();
        parameters.OnCancel?.Invoke();
    }
}
