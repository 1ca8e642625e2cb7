// Stand-in for Unity's Input System (UnityEngine.InputSystem): actions bound to keys, the mouse's delta and a
// 2D composite of four keys, read from the same keyboard-and-mouse device as the legacy Input.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.InputSystem
{
    public class InputAction
    {
        internal static readonly List<InputAction> enabledActions = new();
        readonly List<string> bindings = new();
        readonly Dictionary<string, string> compositeParts = new();

        public InputAction(string binding = null)
        {
            if (binding != null) bindings.Add(binding);
        }

        bool enabled => enabledActions.Contains(this);

        /// <summary>Fires in the frame a bound key goes down, while the action is enabled.</summary>
        public event Action<CallbackContext> performed;

        public void Enable()
        {
            if (!enabled) enabledActions.Add(this);
        }

        public void Disable() => enabledActions.Remove(this);

        public CompositeSyntax AddCompositeBinding(string composite) => new(this);

        /// <summary>The mouse's delta, or the 2D composite's normalized direction; zero while disabled.</summary>
        public TValue ReadValue<TValue>() where TValue : struct
        {
            Vector2 value = Vector2.zero;
            if (enabled && bindings.Contains("<Mouse>/delta"))
                value = Device.mouseDelta;
            else if (enabled && compositeParts.Count > 0)
            {
                value = new(Part("right") - Part("left"), Part("up") - Part("down"));
                if (value.magnitude > 0) value /= value.magnitude;
            }
            return (TValue)(object)value;
        }

        float Part(string part) => Input.GetKey(Key(compositeParts[part])) ? 1 : 0;

        static KeyCode Key(string path)
        {
            string key = path[(path.IndexOf('/') + 1)..];
            return key == "enter" ? KeyCode.Return : Enum.Parse<KeyCode>(key, true);
        }

        internal static void Update()
        {
            foreach (var action in enabledActions.ToArray())
                if (action.bindings.Any(b => b.StartsWith("<Keyboard>/") && Device.Down(Key(b))))
                    action.performed?.Invoke(default);
        }

        public struct CallbackContext { }

        public readonly struct CompositeSyntax
        {
            readonly InputAction action;

            internal CompositeSyntax(InputAction action) => this.action = action;

            public CompositeSyntax With(string name, string binding)
            {
                action.compositeParts[name.ToLowerInvariant()] = binding;
                return this;
            }
        }
    }
}
