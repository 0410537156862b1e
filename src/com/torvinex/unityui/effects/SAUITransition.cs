/*
 * Play creates a lock and starts a coroutine that moves the lock's State to FadedIn, FadingOut and
 * finally Enabled. It calls onCovered once the screen is covered. The caller must call Release on
 * the lock, or the transition holds forever. After fading out, the component destroys its own
 * GameObject.
 */
using System;
using System.Collections;
using UnityEngine;

namespace com.torvinex.unityui.effects
{
    // Comes in over FadeTime, holds until its lock is released, goes out over FadeTime.
    public class SAUITransition : MonoBehaviour
    {
        const float FadeTime = 0.3f;

        public SAUITransitionLock Play(Action onCovered)
        {
            SAUITransitionLock transitionLock = new SAUITransitionLock();
            StartCoroutine(Run(transitionLock, onCovered));
            return transitionLock;
        }

        IEnumerator Run(SAUITransitionLock transitionLock, Action onCovered)
        {
            // Time is counted in frame deltas, so at 60 fps the fade ends after about 18 frames.
            for (float t = 0f; t < FadeTime; t += Time.deltaTime)
            {
                yield return null;
            }
            transitionLock.State = Transitions.RootTransitionState.FadedIn;
            // FadedIn is set before the callback, so the callback already sees the covered state.
            onCovered?.Invoke();
            while (!transitionLock.Released)
            {
                yield return null;
            }
            transitionLock.State = Transitions.RootTransitionState.FadingOut;
            for (float t = 0f; t < FadeTime; t += Time.deltaTime)
            {
                yield return null;
            }
            // Enabled is set before Destroy so that WaitForFadeOut ends even though this coroutine
            // stops with the object.
            transitionLock.State = Transitions.RootTransitionState.Enabled;
            Destroy(gameObject);
        }
    }

    public class SAUITransitionLock
    {
        public Transitions.RootTransitionState State;
        public bool Released { get; private set; }

        public bool FadingIn
        {
            get { return State == Transitions.RootTransitionState.FadingIn; }
        }

        public bool FadedIn
        {
            get { return State == Transitions.RootTransitionState.FadedIn; }
        }

        /// <summary>
        /// Releasing before the screen is covered is allowed; the hold loop then exits at once.
        /// </summary>
        public void Release()
        {
            Released = true;
        }

        public IEnumerator WaitForFadeOut()
        {
            while (State != Transitions.RootTransitionState.Enabled)
            {
                yield return null;
            }
        }
    }
}
