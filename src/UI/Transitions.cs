/*
 * Spawns transition prefabs under the given layer and tracks each running one through its lock.
 * State drops the locks that have finished each time it is read and reports the earliest stage
 * among those still running.
 */
using System.Collections.Generic;
using System.Linq;
using com.torvinex.unityui;
using com.torvinex.unityui.effects;
using UnityEngine;

// The RootUI's full-screen transitions; a trip's transition drops the open dialogs once it covers
// the screen, a hold of a registered type (account recovery) keeps them.
public class Transitions
{
    // A transition moves through these in order; Enabled means none is running.
    public enum RootTransitionState
    {
        FadingIn,
        FadedIn,
        FadingOut,
        Enabled
    }

    readonly Transform layer;
    readonly RootUI.DialogManager dialogs;
    readonly Dictionary<string, SAUITransition> types = new Dictionary<string, SAUITransition>();
    readonly List<SAUITransitionLock> locks = new List<SAUITransitionLock>();
    SAUITransition defaultTransition;

    public Transitions(Transform layer, RootUI.DialogManager dialogs)
    {
        this.layer = layer;
        this.dialogs = dialogs;
    }

    public RootTransitionState State
    {
        get
        {
            locks.RemoveAll(l => l.State == RootTransitionState.Enabled);
            // Min relies on the enum declaring the stages in order: with one lock FadingOut and
            // another FadedIn, State is FadedIn.
            return locks.Count == 0 ? RootTransitionState.Enabled : locks.Min(l => l.State);
        }
    }

    public bool Transitioning
    {
        get { return State != RootTransitionState.Enabled; }
    }

    public void RegisterDefaultTransition(SAUITransition transition)
    {
        defaultTransition = transition;
    }

    public void RegisterTransitionType(SAUITransition transition, string type)
    {
        // Registering a type twice keeps the later transition.
        types[type] = transition;
    }

    public SAUITransitionLock Show(string type)
    {
        SAUITransition transition;
        if (type != null && types.TryGetValue(type, out transition))
        {
            return ShowPrefab(transition, false);
        }
        // A null or unregistered type falls back to the default transition, which closes the
        // dialogs; RegisterDefaultTransition must have run before this.
        return ShowPrefab(defaultTransition, true);
    }

    public SAUITransitionLock ShowPrefab(SAUITransition prefab, bool closeDialogs)
    {
        // Play receives CloseAll as its callback, or null, so the dialogs close when the
        // transition calls it, not when it is spawned.
        SAUITransitionLock transitionLock = Object.Instantiate(prefab, layer).Play(closeDialogs ? dialogs.CloseAll : null);
        locks.Add(transitionLock);
        return transitionLock;
    }
}
