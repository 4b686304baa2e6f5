// Stand-in for the Unity engine's UI, audio mixer, scene manager and events modules, and the
// advertisements module, which the game imports and does not call.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public class UnityEvent<T0>
    {
        readonly List<Action<T0>> m_listeners = new List<Action<T0>>();
        public void AddListener(Action<T0> call) => m_listeners.Add(call);
        public void Invoke(T0 arg) { foreach (Action<T0> call in m_listeners.ToArray()) call(arg); }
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
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1;
    }

    public class Button : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Slider : MonoBehaviour
    {
        public class SliderEvent : Events.UnityEvent<float> { }

        float m_value;
        public SliderEvent onValueChanged = new SliderEvent();

        /// <summary>Setting a new value sends onValueChanged, as in Unity.</summary>
        public float value
        {
            get => m_value;
            set { if (value == m_value) return; m_value = value; onValueChanged.Invoke(value); }
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> m_values = new Dictionary<string, float>();
        public bool SetFloat(string name, float value) { m_values[name] = value; return true; }
        public bool GetFloat(string name, out float value) => m_values.TryGetValue(name, out value);
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        /// <summary>The scene is built at the end of the frame; every object not kept is destroyed first.</summary>
        public static void LoadScene(int sceneBuildIndex) => EngineHost.pendingScene = sceneBuildIndex;
        public static Scene GetActiveScene() => new Scene { buildIndex = EngineHost.activeScene };
    }
}

namespace UnityEngine.Advertisements
{
    class Placeholder { }
}
