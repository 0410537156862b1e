// Stands in for Unity UI, UnityEvents and scene management (UnityEngine.UI, UnityEngine.Events, UnityEngine.SceneManagement).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    // A listener saved in a prefab: a method (public or private) of a behaviour, given the event's value if it takes one.
    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string method;

        internal void Invoke(object arg)
        {
            if (!target) return;
            var p = Engine.Method(target.GetType(), method, 1)?.GetParameters()[0].ParameterType;
            if (p == null) Engine.Call(target, method);
            else Engine.Call(target, method, arg ?? (p.IsValueType ? Activator.CreateInstance(p) : null));
        }
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] internal List<PersistentCall> calls = new List<PersistentCall>();
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        UnityAction listeners;
        public void AddListener(UnityAction call) => listeners += call;

        public void Invoke()
        {
            calls.ToList().ForEach(c => c.Invoke(null));
            listeners?.Invoke();
        }
    }

    // Only prefab-saved listeners: no code adds any.
    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void Invoke(T0 arg0) => calls.ToList().ForEach(c => c.Invoke(arg0));
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        [SerializeField] string m_Text = "";
        public int fontSize = 14;
        public string text { get => m_Text; set => m_Text = value ?? ""; }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        [SerializeField] float m_FillAmount = 1;
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
    }

    public class Button : MonoBehaviour
    {
        public bool interactable = true;
        public UnityEvent onClick = new UnityEvent();
    }

    // Setting value/isOn fires onValueChanged when it changes, as in Unity.
    public class Slider : MonoBehaviour
    {
        [SerializeField] float m_Value;
        public float minValue, maxValue = 1;
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();

        public float value
        {
            get => m_Value;
            set
            {
                // Clamps only: this stub has no wholeNumbers option, which in Unity also rounds
                // the value to an integer.
                value = Mathf.Clamp(value, minValue, maxValue);
                if (m_Value != value) onValueChanged.Invoke(m_Value = value);
            }
        }
    }

    public class Toggle : MonoBehaviour
    {
        [SerializeField] bool m_IsOn;
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

        public bool isOn
        {
            get => m_IsOn;
            set { if (m_IsOn != value) onValueChanged.Invoke(m_IsOn = value); }
        }
    }

    public class InputField : MonoBehaviour
    {
        [SerializeField] string m_Text = "";
        public int characterLimit;

        public string text
        {
            get => m_Text;
            set => m_Text = characterLimit > 0 && value?.Length > characterLimit ? value.Substring(0, characterLimit) : value ?? "";
        }
    }
}

namespace UnityEngine.SceneManagement
{
    // Scenes are not files: the start registers a builder per scene name. As in Unity a load happens at the next frame.
    public static class SceneManager
    {
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static string pending;

        public static void Register(string scene, Action build) => scenes[scene] = build;

        public static void LoadScene(string sceneName)
        {
            if (scenes.ContainsKey(sceneName)) pending = sceneName;
            else Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been registered");
        }

        internal static void LoadPending()
        {
            string s = pending;
            pending = null;
            Engine.roots.Where(r => !r.keep).ToList().ForEach(Engine.Kill);
            scenes[s]();
        }
    }
}
