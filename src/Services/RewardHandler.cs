/*
 * Queues each ResourceAddedEvent from the profile bus and shows them one at a time on a coroutine
 * that runs as long as App exists. Each notification stays for 1.5 real seconds and is then
 * destroyed. While any suppressant returns true, or there is no RootUI, events stay queued in
 * arrival order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.torvinex.pangolin.events;
using UnityEngine;
using UnityEngine.UI;

// Shows a notification for each resource the player receives; while any suppressant says so, they wait.
public class RewardHandler
{
    /// <summary>
    /// Each function is polled every frame. A single true is enough to hold back the next
    /// notification.
    /// </summary>
    public readonly List<Func<bool>> NotificationSuppressants = new List<Func<bool>>();
    readonly Queue<ResourceAddedEvent> pending = new Queue<ResourceAddedEvent>();
    App app;

    public void Init(App app)
    {
        this.app = app;
        app.ProfileUtil.CurrentProfileBus.AddListener<ResourceAddedEvent>(pending.Enqueue, app.gameObject);
        app.CoroutineRunner.StartProfiledCoroutine("RewardNotifications", ShowPending());
    }

    IEnumerator ShowPending()
    {
        // This is Unity's object truth test, so the loop ends once App is destroyed.
        while (app)
        {
            // Suppressants are checked only before an event is dequeued, so a notification already
            // showing stays for its full time.
            if (pending.Count > 0 && !NotificationSuppressants.Exists(s => s()) && app.RootUI)
            {
                ResourceAddedEvent reward = pending.Dequeue();
                GameObject note = app.RootUI.AddPrefabToLayer(Resources.Load<GameObject>("UIPrefabs/RewardNotification"), app.RootUI.OverlayLayer);
                // For example, delta 50 of type Gold shows "+50 Gold".
                note.GetComponentInChildren<Text>().text = "+" + reward.delta + " " + reward.type;
                yield return new WaitForSecondsRealtime(1.5f);
                UnityEngine.Object.Destroy(note);
            }
            yield return null;
        }
    }
}
