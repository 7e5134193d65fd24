// Stand-in for UnityEngine's Component (the engine is not rebuilt): its GameObject and the component look-ups it forwards.
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        private GameObject _gameObject;

        public GameObject gameObject => _gameObject;

        public Transform transform => _gameObject?.transform;

        public override string name => _gameObject != null ? _gameObject.name : base.name;

        public bool CompareTag(string p_tag) => _gameObject.CompareTag(p_tag);

        public T GetComponent<T>() => _gameObject.GetComponent<T>();

        public Component GetComponent(Type p_type) => _gameObject.GetComponent(p_type);

        public T[] GetComponents<T>() => _gameObject.GetComponents<T>();

        public T GetComponentInChildren<T>(bool p_includeInactive = false) => _gameObject.GetComponentInChildren<T>(p_includeInactive);

        public T[] GetComponentsInChildren<T>(bool p_includeInactive = false) => _gameObject.GetComponentsInChildren<T>(p_includeInactive);

        internal void Bind(GameObject p_gameObject) => _gameObject = p_gameObject;

        internal virtual void RunAwake()
        {
        }

        internal virtual void ResetLifecycle()
        {
        }

        internal virtual void MarkDestroyed() => _destroyed = true;
    }
}
