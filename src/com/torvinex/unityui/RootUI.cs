/*
 * Owns the UI layer transforms and, on Awake, builds the dialog stack, the transitions and the
 * object pool that other code reaches through App's RootUI. ActiveUIState reports Shop only while
 * a ShopMenu is the top dialog. Transitions registered as random are picked from, one per
 * ShowRandomTransition call.
 */
using System.Collections.Generic;
using com.torvinex.pangolin.iap;
using com.torvinex.unityui.effects;
using com.torvinex.utils;
using UnityEngine;

namespace com.torvinex.unityui
{
    public enum UIStates
    {
        None,
        Shop
    }

    // Outlives scene loads. Layers bottom to top: Bottom, Dialog, Overlay, Transition.
    public class RootUI : MonoBehaviour
    {
        public Transform BottomLayer, DialogLayer, OverlayLayer, TransitionLayer;

        public DialogManager Dialogs { get; private set; }
        public Transitions Transitions { get; private set; }
        public GameObjectPool Pool { get; private set; }

        readonly List<SAUITransition> randomTransitions = new List<SAUITransition>();

        void Awake()
        {
            DontDestroyOnLoad(gameObject);
            Dialogs = new DialogManager(DialogLayer);
            // Transitions receives the dialog manager, so Dialogs has to be built first.
            Transitions = new Transitions(TransitionLayer, Dialogs);
            // The pool root is this object, which survives scene loads, so instances sleeping
            // under it are kept across loads.
            Pool = new GameObjectPool(transform);
        }

        public UIStates ActiveUIState
        {
            get
            {
                if (Dialogs.CurrentDialog is ShopMenu)
                {
                    return UIStates.Shop;
                }
                return UIStates.None;
            }
        }

        public T AddPrefabToLayer<T>(T prefab, Transform layer) where T : Object
        {
            // A plain instantiate under the given layer; unlike AddDialogPrefab, the result is not
            // tracked by the dialog stack.
            return Instantiate(prefab, layer);
        }

        public T AddDialogPrefab<T>(T prefab) where T : BaseDialog
        {
            return Dialogs.AddDialogPrefab(prefab);
        }

        public void RegisterRandomTransition(SAUITransition transition)
        {
            randomTransitions.Add(transition);
        }

        public SAUITransitionLock ShowRandomTransition()
        {
            // With nothing registered, this falls back to Transitions.Show(null). Otherwise
            // Random.Range with int bounds excludes the maximum, so with three registered the
            // index is 0, 1 or 2.
            return randomTransitions.Count > 0 ? Transitions.ShowPrefab(randomTransitions[Random.Range(0, randomTransitions.Count)], true) : Transitions.Show(null);
        }

        // A stack: the last added dialog that still exists is the current one.
        public class DialogManager
        {
            readonly Transform layer;
            readonly List<BaseDialog> dialogs = new List<BaseDialog>();

            public DialogManager(Transform layer)
            {
                this.layer = layer;
            }

            public BaseDialog CurrentDialog
            {
                get
                {
                    // Destroyed dialogs compare equal to null in Unity, so they are dropped before
                    // the top is read, and a closed dialog needs no explicit removal.
                    dialogs.RemoveAll(d => !d);
                    return dialogs.Count > 0 ? dialogs[dialogs.Count - 1] : null;
                }
            }

            public T AddDialogPrefab<T>(T prefab) where T : BaseDialog
            {
                T dialog = Object.Instantiate(prefab, layer);
                dialogs.Add(dialog);
                return dialog;
            }

            public void CloseAll()
            {
                // Closes from bottom to top with CloseImmediate, then forgets every entry.
                dialogs.ForEach(d => d.CloseImmediate());
                dialogs.Clear();
            }
        }
    }
}
