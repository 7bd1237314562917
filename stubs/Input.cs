// Stand-in for the game engine's input (UnityEngine.Input, KeyCode) and its input package
// (UnityEngine.InputSystem.InputAction): the keyboard and mouse come from the Engine host hooks.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Members here count up from zero, unlike Unity's KeyCode, where A is 97 and Mouse0 is 323, so
    /// casting a key to or from int gives other numbers than the engine does.
    /// </summary>
    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow, DownArrow, RightArrow, LeftArrow,
        LeftShift, RightShift, LeftControl, RightControl, LeftAlt, RightAlt,
        Mouse0, Mouse1, Mouse2
    }

    public static class Input
    {
        static HashSet<KeyCode> held = new HashSet<KeyCode>();
        static HashSet<KeyCode> down = new HashSet<KeyCode>();
        static HashSet<KeyCode> up = new HashSet<KeyCode>();

        internal static void Reset()
        {
            held.Clear();
            down.Clear();
            up.Clear();
        }

        /// <summary>
        /// The edges of this frame: keys that went down or up since the last one.
        /// </summary>
        internal static void Update()
        {
            down = new HashSet<KeyCode>(Engine.keys.Except(held));
            up = new HashSet<KeyCode>(held.Except(Engine.keys));
            held = new HashSet<KeyCode>(Engine.keys);
        }

        internal static bool Down(KeyCode key) { return down.Contains(key); }
        internal static bool Up(KeyCode key) { return up.Contains(key); }

        internal static KeyCode Parse(string name)
        {
            KeyCode key;
            return Enum.TryParse(name, true, out key) ? key : KeyCode.None;
        }

        public static Vector3 mousePosition { get { return Engine.mousePosition; } }
        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        /// <summary>
        /// A name that is not a KeyCode member gives KeyCode.None, and so false, in this stub;
        /// Unity throws an ArgumentException for an unknown key name.
        /// </summary>
        public static bool GetKey(string name) { return GetKey(Parse(name)); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyDown(string name) { return GetKeyDown(Parse(name)); }
        public static bool GetMouseButtonDown(int button) { return down.Contains(KeyCode.Mouse0 + button); }
    }
}

namespace UnityEngine.InputSystem
{
    public enum InputActionType
    {
        Value,
        Button,
        PassThrough
    }

    public class InputAction
    {
        internal static List<InputAction> active = new List<InputAction>();

        public struct CallbackContext
        {
        }

        public struct CompositeSyntax
        {
            internal InputAction action;

            public CompositeSyntax With(string part, string path)
            {
                action.parts[part.ToLowerInvariant()] = path;
                return this;
            }
        }

        readonly string binding;
        readonly Dictionary<string, string> parts = new Dictionary<string, string>();

        public event Action<CallbackContext> started;
        public event Action<CallbackContext> performed;
        public event Action<CallbackContext> canceled;

        public InputAction(string name = null, InputActionType type = default, string binding = null)
        {
            this.binding = binding;
        }

        public CompositeSyntax AddCompositeBinding(string composite)
        {
            return new CompositeSyntax { action = this };
        }

        public bool enabled { get; private set; }

        public void Enable()
        {
            if (!enabled) active.Add(this);
            enabled = true;
        }

        public void Disable()
        {
            active.Remove(this);
            enabled = false;
        }

        static KeyCode Key(string path)
        {
            if (path == null) return KeyCode.None;
            var control = path.Substring(path.IndexOf('/') + 1);
            return control == "leftButton" ? KeyCode.Mouse0 : control == "rightButton" ? KeyCode.Mouse1 : Input.Parse(control);
        }

        float Part(string part)
        {
            string path;
            return parts.TryGetValue(part, out path) && Input.GetKey(Key(path)) ? 1 : 0;
        }

        public T ReadValue<T>() where T : struct
        {
            object value;
            if (!enabled)
                value = default(T);
            else if (parts.Count > 0)
                value = new Vector2(Part("right") - Part("left"), Part("up") - Part("down")).normalized;
            else if (binding == "<Mouse>/delta")
                value = Engine.mouseDelta;
            else
                value = Input.GetKey(Key(binding)) ? 1f : 0f;
            // A T that does not match the value gives default(T) in this stub; the Input System
            // throws an InvalidOperationException instead.
            return value is T t ? t : default(T);
        }

        /// <summary>
        /// Button actions fire started and performed on the frame their key goes down, canceled
        /// on the frame it goes up.
        /// </summary>
        internal static void Update()
        {
            foreach (var a in active.ToArray())
            {
                var key = Key(a.binding);
                if (key == KeyCode.None) continue;
                var ctx = new CallbackContext();
                if (Input.Down(key))
                {
                    a.started?.Invoke(ctx);
                    a.performed?.Invoke(ctx);
                }
                if (Input.Up(key))
                {
                    a.canceled?.Invoke(ctx);
                }
            }
        }
    }
}
