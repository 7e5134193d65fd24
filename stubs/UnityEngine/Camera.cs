// Stand-in for UnityEngine's Camera (the engine is not rebuilt): Camera.main only.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        private static readonly List<Camera> _cameras = new List<Camera>();

        // As in Unity: the first enabled camera tagged "MainCamera".
        public static Camera main => _cameras.FirstOrDefault(p_camera => p_camera.isActiveAndEnabled && p_camera.CompareTag("MainCamera"));

        internal override void RunAwake()
        {
            if (!_cameras.Contains(this))
            {
                _cameras.Add(this);
            }
        }

        internal override void MarkDestroyed()
        {
            base.MarkDestroyed();
            _cameras.Remove(this);
        }
    }
}
