// Stand-in for the Input System's Mouse (the package is not rebuilt): the current mouse and the pointer position it reports; no device moves it.
using UnityEngine.InputSystem.Controls;

namespace UnityEngine.InputSystem
{
    public class Mouse
    {
        /// <summary>
        /// Never null, unlike Input System's.
        /// </summary>
        public static Mouse current { get; } = new Mouse();

        public Vector2Control position { get; } = new Vector2Control();
    }
}

namespace UnityEngine.InputSystem.Controls
{
    public class Vector2Control
    {
        // No device feeds this control.
        public Vector2 ReadValue() => default;
    }
}
