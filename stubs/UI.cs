// Stand-in for the game engine's UI and TextMeshPro packages (Unity): events, buttons, sliders,
// images and texts. Nothing is drawn.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
    }

    public class UnityEvent : UnityEventBase
    {
        private readonly List<UnityAction> _listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => _listeners.Add(call);
        public void RemoveListener(UnityAction call) => _listeners.Remove(call);
        public void RemoveAllListeners() => _listeners.Clear();

        public void Invoke()
        {
            foreach (var listener in _listeners.ToArray())
                listener();
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        private readonly List<UnityAction<T0>> _listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => _listeners.Add(call);
        public void RemoveListener(UnityAction<T0> call) => _listeners.Remove(call);
        public void RemoveAllListeners() => _listeners.Clear();

        public void Invoke(T0 arg0)
        {
            foreach (var listener in _listeners.ToArray())
                listener(arg0);
        }
    }
}

namespace UnityEngine.UI
{
    public class Button : MonoBehaviour
    {
        public bool interactable = true;
        public UnityEvent onClick = new UnityEvent();
    }

    public class Slider : MonoBehaviour
    {
        private float _value;

        public float minValue;
        public float maxValue = 1f;
        public bool wholeNumbers;
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();

        public float value
        {
            get => _value;
            set => SetValue(value, true);
        }

        public void SetValueWithoutNotify(float input) => SetValue(input, false);

        private void SetValue(float input, bool notify)
        {
            input = Mathf.Clamp(input, minValue, maxValue);
            if (wholeNumbers)
                input = Mathf.Round(input);
            if (input == _value)
                return;
            _value = input;
            if (notify)
                onValueChanged.Invoke(input);
        }
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
        public float alphaHitTestMinimumThreshold;
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.MonoBehaviour
    {
        public string text = string.Empty;
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> _parameters = new Dictionary<string, float>();

        public bool SetFloat(string name, float value)
        {
            _parameters[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) => _parameters.TryGetValue(name, out value);
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        private static string _activeScene = string.Empty;

        /// <summary>Raised after a load; the host builds the new scene's objects here.</summary>
        public static event System.Action<Scene> sceneLoaded;

        public static Scene GetActiveScene() => new Scene { name = _activeScene };

        public static void LoadScene(string sceneName)
        {
            Engine.UnloadScene();
            _activeScene = sceneName;
            sceneLoaded?.Invoke(GetActiveScene());
        }

        internal static void Reset()
        {
            _activeScene = string.Empty;
            sceneLoaded = null;
        }
    }
}
