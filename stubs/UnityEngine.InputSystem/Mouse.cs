// Stand-in for the Input System's Mouse (the package is not rebuilt): the current mouse and the pointer position it reports.
using UnityEngine.InputSystem.Controls;

namespace UnityEngine.InputSystem
{
    public class Mouse
    {
        public static Mouse current { get; set; } = new Mouse();

        public Vector2Control position { get; } = new Vector2Control();
    }
}

namespace UnityEngine.InputSystem.Controls
{
    public class Vector2Control
    {
        // The host's hook (not Unity API): no device feeds this, so the host sets the value the control reports.
        public Vector2 Value { get; set; }

        public Vector2 ReadValue() => Value;
    }
}
