// Stand-in for the Input System's InputAction and InputBinding (the package is not rebuilt): a named action with one binding path, for display.
namespace UnityEngine.InputSystem
{
    public class InputAction
    {
        private readonly string _name;
        private readonly string _binding;

        public InputAction(string p_name = null, string p_binding = null)
        {
            _name = p_name;
            _binding = p_binding;
        }

        // No device layouts are loaded to name the control: the binding path itself (e.g. "<Keyboard>/e"), else the action's name.
        public string GetBindingDisplayString(InputBinding.DisplayStringOptions p_options = default)
        {
            // p_options is ignored here; the Input System applies it.
            return string.IsNullOrEmpty(_binding) ? _name ?? string.Empty : _binding;
        }
    }

    public struct InputBinding
    {
        [System.Flags]
        public enum DisplayStringOptions
        {
            DontIncludeInteractions = 1 << 2
        }
    }
}
