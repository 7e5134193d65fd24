// Stand-in for Unity's VFX Graph VisualEffect (the engine is not rebuilt): nothing is rendered; it keeps the exposed bools it is given.
using System;
using System.Collections.Generic;

namespace UnityEngine.VFX
{
    public class VisualEffect : Behaviour
    {
        [Serializable]
        private struct ExposedBool
        {
            public string Name;
            public bool Value;
        }

        // A list (not a dictionary) so that Instantiate gives each copy its own values.
        private List<ExposedBool> _bools = new List<ExposedBool>();

        // Nothing is rendered, so playing has no effect here.
        public void Play()
        {
        }

        public void Stop()
        {
        }

        // The asset's exposed properties are not loaded: a bool exists once it has been set (by the host when it builds the effect, or by a caller).
        public bool HasBool(string p_name) => _bools.FindIndex(p_bool => p_bool.Name == p_name) >= 0;

        public bool GetBool(string p_name)
        {
            int index = _bools.FindIndex(p_bool => p_bool.Name == p_name);
            return index >= 0 && _bools[index].Value;
        }

        public void SetBool(string p_name, bool p_value)
        {
            int index = _bools.FindIndex(p_bool => p_bool.Name == p_name);
            var exposed = new ExposedBool { Name = p_name, Value = p_value };
            if (index >= 0)
            {
                _bools[index] = exposed;
            }
            else
            {
                _bools.Add(exposed);
            }
        }
    }
}
