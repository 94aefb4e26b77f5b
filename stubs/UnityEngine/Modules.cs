// Stand-in for Unity's SceneManagement, Events, UI and EventSystems modules: the members this
// project calls, plus the host's side (register a scene's builder, load it, click a button).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        private static readonly Dictionary<string, Action> _builders = new Dictionary<string, Action>();
        private static string _active;
        private static string _pending;

        /// <summary>Host: the code that builds the named scene, as the scene file would.</summary>
        public static void Register(string sceneName, Action builder) => _builders[sceneName] = builder;

        /// <summary>Host: unloads the current scene and builds the named one now.</summary>
        public static void LoadScene(string sceneName)
        {
            Host.UnloadScene();
            _active = sceneName;
            Host.Build(_builders[sceneName]);
        }

        public static Scene GetActiveScene() => new Scene { name = _active };

        /// <summary>The load happens at the end of the frame.</summary>
        public static void LoadSceneAsync(string sceneName) => _pending = sceneName;

        internal static void LoadPending()
        {
            string sceneName = _pending;
            _pending = null;
            if (sceneName != null) LoadScene(sceneName);
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        private readonly List<UnityAction> _listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => _listeners.Add(call);

        public void Invoke()
        {
            foreach (var listener in _listeners.ToList()) listener();
        }
    }

    public class UnityEvent<T0>
    {
        private readonly List<UnityAction<T0>> _listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => _listeners.Add(call);

        public void Invoke(T0 arg0)
        {
            foreach (var listener in _listeners.ToList()) listener(arg0);
        }
    }
}

namespace UnityEngine.UI
{
    public class Button : Behaviour
    {
        public bool interactable { get; set; } = true;
        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();

        public class ButtonClickedEvent : UnityEvent
        {
        }
    }

    public class Image : Behaviour
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = new Color(1f, 1f, 1f);
        public Material material { get; set; }
        public float fillAmount { get; set; } = 1f;
        public RectTransform rectTransform => transform as RectTransform;
    }

    public class Slider : Behaviour
    {
        private float _value, _minValue, _maxValue = 1f;

        public SliderEvent onValueChanged { get; } = new SliderEvent();

        public float minValue
        {
            get => _minValue;
            set
            {
                _minValue = value;
                this.value = _value;
            }
        }

        public float maxValue
        {
            get => _maxValue;
            set
            {
                _maxValue = value;
                this.value = _value;
            }
        }

        /// <summary>Kept within minValue..maxValue; onValueChanged is raised when it changes.</summary>
        public float value
        {
            get => _value;
            set
            {
                float clamped = Mathf.Clamp(value, _minValue, _maxValue);
                if (clamped == _value) return;
                _value = clamped;
                onValueChanged.Invoke(clamped);
            }
        }

        public class SliderEvent : UnityEvent<float>
        {
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public static class Pointer
    {
        /// <summary>
        /// Host: a click on an active, interactable button whose every parent CanvasGroup is
        /// interactable and blocks raycasts; pointer down and up, then onClick. False if refused.
        /// </summary>
        public static bool Click(GameObject target)
        {
            var button = target == null ? null : target.GetComponent<UI.Button>();
            if (button == null || !button.isActiveAndEnabled || !button.interactable) return false;
            for (var t = target.transform; t != null; t = t.parent)
            {
                if (t.gameObject.GetComponents<CanvasGroup>().Any(g => !g.interactable || !g.blocksRaycasts)) return false;
            }
            var data = new PointerEventData();
            foreach (var handler in target.GetComponents<IPointerDownHandler>().ToList()) handler.OnPointerDown(data);
            foreach (var handler in target.GetComponents<IPointerUpHandler>().ToList()) handler.OnPointerUp(data);
            button.onClick.Invoke();
            return true;
        }
    }
}
