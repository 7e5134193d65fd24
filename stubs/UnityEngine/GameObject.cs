// Stand-in for UnityEngine's GameObject (the engine is not rebuilt): name, activity (with the parent chain), tag and its components.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        private List<Component> _components = new List<Component>();
        private bool _activeSelf = true;
        private Transform _transform;

        public GameObject(string p_name, params Type[] p_components)
        {
            name = p_name;
            _transform = new Transform();
            Attach(_transform);
            foreach (Type type in p_components)
            {
                AddComponent(type);
            }
        }

        public Transform transform => _transform;

        public string tag { get; set; } = "Untagged";

        public int layer { get; set; }

        public bool activeSelf => _activeSelf;

        public bool activeInHierarchy => _activeSelf && (_transform.parent == null || _transform.parent.gameObject.activeInHierarchy);

        public bool CompareTag(string p_tag) => tag == p_tag;

        /// <summary>
        /// Unlike Unity, activating here only runs Awake on components not yet awoken, and no
        /// OnEnable or OnDisable message is sent either way.
        /// </summary>
        public void SetActive(bool p_value)
        {
            if (_activeSelf == p_value)
            {
                return;
            }
            _activeSelf = p_value;
            if (activeInHierarchy)
            {
                AwakeHierarchy();
            }
        }

        #region Components

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        /// <summary>
        /// Unity also adds the components named by RequireComponent on the class; this stub creates
        /// only the type it is given.
        /// </summary>
        public Component AddComponent(Type p_type)
        {
            if (typeof(RectTransform).IsAssignableFrom(p_type) && !(_transform is RectTransform))
            {
                // Unity swaps the Transform for a RectTransform, keeping the hierarchy.
                var rectTransform = new RectTransform();
                _transform.MoveTo(rectTransform);
                _components[_components.IndexOf(_transform)] = rectTransform;
                rectTransform.Bind(this);
                _transform = rectTransform;
                return rectTransform;
            }
            var component = (Component)Activator.CreateInstance(p_type, true);
            Attach(component);
            if (activeInHierarchy)
            {
                component.RunAwake();
            }
            return component;
        }

        private void Attach(Component p_component)
        {
            p_component.Bind(this);
            _components.Add(p_component);
        }

        internal void RemoveComponent(Component p_component)
        {
            _components.Remove(p_component);
            p_component.MarkDestroyed();
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type p_type) => _components.FirstOrDefault(p_type.IsInstanceOfType);

        public T[] GetComponents<T>() => _components.OfType<T>().ToArray();

        public T GetComponentInChildren<T>(bool p_includeInactive = false) => GetComponentsInChildren<T>(p_includeInactive).FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool p_includeInactive = false)
        {
            var result = new List<T>();
            CollectInChildren(result, p_includeInactive);
            return result.ToArray();
        }

        // As in Unity, the object it is called on is always searched, whatever its active state.
        private void CollectInChildren<T>(List<T> p_result, bool p_includeInactive, bool p_isRoot = true)
        {
            if (!p_isRoot && !p_includeInactive && !activeInHierarchy)
            {
                return;
            }
            p_result.AddRange(_components.OfType<T>());
            foreach (Transform child in _transform.Children)
            {
                child.gameObject.CollectInChildren(p_result, p_includeInactive, false);
            }
        }

        #endregion

        #region Engine side

        // Runs Awake (once) on the components of this active hierarchy, as Unity does on activation.
        internal void AwakeHierarchy()
        {
            if (!activeInHierarchy)
            {
                return;
            }
            foreach (Component component in _components.ToArray())
            {
                component.RunAwake();
            }
            foreach (Transform child in _transform.Children.ToArray())
            {
                child.gameObject.AwakeHierarchy();
            }
        }

        internal void DestroyHierarchy()
        {
            _transform.AttachTo(null);
            SetActive(false);
            MarkHierarchyDestroyed();
        }

        private void MarkHierarchyDestroyed()
        {
            _destroyed = true;
            foreach (Component component in _components)
            {
                component.MarkDestroyed();
            }
            foreach (Transform child in _transform.Children)
            {
                child.gameObject.MarkHierarchyDestroyed();
            }
        }

        // Clones this hierarchy (objects and components), recording original -> clone in p_map.
        internal GameObject CloneStructure(Dictionary<object, object> p_map)
        {
            var clone = (GameObject)ShallowClone();
            p_map[this] = clone;
            clone._components = new List<Component>();
            foreach (Component component in _components)
            {
                var componentClone = (Component)component.ShallowClone();
                componentClone.Bind(clone);
                componentClone.ResetLifecycle();
                clone._components.Add(componentClone);
                p_map[component] = componentClone;
            }
            clone._transform = (Transform)p_map[_transform];
            clone._transform.ClearHierarchy();
            foreach (Transform child in _transform.Children)
            {
                GameObject childClone = child.gameObject.CloneStructure(p_map);
                childClone._transform.AttachTo(clone._transform);
            }
            return clone;
        }

        #endregion
    }
}
