// Stand-in for UnityEngine's LayerMask (the engine is not rebuilt): Unity's built-in layer names.
using System;

namespace UnityEngine
{
    public struct LayerMask
    {
        private static readonly string[] _builtInLayers = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };

        public static int NameToLayer(string p_layerName) => Array.IndexOf(_builtInLayers, p_layerName);
    }
}
