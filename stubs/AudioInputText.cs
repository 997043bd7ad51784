// Stand-in for Unity's audio device, its Input System and TextMesh Pro: audio is printed, not played;
// the enabled input actions are kept by name, so that typed input reaches them. Only the members that src/ and example/ call.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object { }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public bool loop;
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; Console.WriteLine($"{gameObject.name} plays {clip.name}"); }
        public void PlayOneShot(AudioClip clip) => Console.WriteLine($"{gameObject.name} plays {clip.name} once");

        public void Stop()
        {
            if (isPlaying) Console.WriteLine($"{gameObject.name} stops {clip.name}");
            isPlaying = false;
        }
    }
}

namespace UnityEngine.InputSystem
{
    public class InputAction
    {
        public static readonly Dictionary<string, InputAction> enabled = new Dictionary<string, InputAction>(); // stand-in's own
        public InputAction(string name) { this.name = name; }
        public string name { get; }
        public event Action<CallbackContext> performed, canceled;

        /// <summary>Stand-in's own: hands a value to the action, as a device does.</summary>
        public void Trigger(bool isPerformed, object value) => (isPerformed ? performed : canceled)?.Invoke(new CallbackContext { value = value });

        public struct CallbackContext
        {
            internal object value;
            public T ReadValue<T>() where T : struct => (T)value;
        }
    }

    public class InputActionMap
    {
        private readonly List<InputAction> _actions = new List<InputAction>();
        public InputAction AddAction(string name) { var action = new InputAction(name); _actions.Add(action); return action; }
        public void Enable() => _actions.ForEach(action => InputAction.enabled[action.name] = action);
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Component
    {
        public Color color = Color.white;
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.UI.Graphic
    {
        public string text;
        public void SetText(string sourceText) => text = sourceText;
    }
}
