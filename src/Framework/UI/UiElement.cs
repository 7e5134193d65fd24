/*
 * Holds the view data that panels are built from: named references to the parts of an element,
 * runtime copies of a template element, and the panel and tooltip views. GetReference,
 * GetAllReferencesOfType and the tooltip text table all go through Resolve. A reference can
 * therefore be stored as a GameObject or as any one of its components and still answer a request
 * for another component on the same GameObject. Runtime copies are tracked in a list on their
 * UiElement, and the two destroy methods work from that list.
 */
using System;
using System.Collections.Generic;
using ElleLia.Core.UI.Logic;
using TMPro;
using UnityEngine;
using Object = UnityEngine.Object;

namespace ElleLia.Core.UI.Data
{
    /// <summary>A reference of a view, found by its name.</summary>
    [Serializable]
    public class NamedReference
    {
        /// <summary>
        /// Lookups compare this with ==, an exact, case-sensitive match, and several entries may
        /// share one name.
        /// </summary>
        public string Name;
        public Object Reference;
    }

    /// <summary>
    /// One element of a panel's view: named references to its parts, and runtime elements
    /// cloned from a template under a parent (lists of recipes, slots, ...).
    /// </summary>
    public class UiElement : MonoBehaviour
    {
        [SerializeField] private List<NamedReference> _references = new List<NamedReference>();
        [SerializeField] private RectTransform _runtimeElementTemplate;
        [SerializeField] private Transform _runtimeElementsParent;

        private readonly List<RectTransform> _runtimeElements = new List<RectTransform>();

        // A UI object's transform is a RectTransform (Unity swaps it in on UI objects).
        public RectTransform Transform => transform as RectTransform ?? gameObject.AddComponent<RectTransform>();
        /// <summary>
        /// This is the live list, not a copy. Anything added to or removed from it changes what
        /// DestroyAllRuntimeElements destroys.
        /// </summary>
        public List<RectTransform> RuntimeElements => _runtimeElements;

        /// <summary>
        /// Entries are tried in list order, and an entry must both match the name and resolve to T.
        /// Two entries named alike can therefore answer different types, such as one for Image and
        /// one for TextMeshProUGUI. With no match the method logs an error and returns null rather
        /// than throwing.
        /// </summary>
        public T GetReference<T>(string p_name) where T : Object
        {
            foreach (var reference in _references)
            {
                if (reference.Name == p_name)
                {
                    T found = Resolve<T>(reference.Reference);
                    // This is Unity's null check, so a reference to a destroyed object also counts
                    // as not found.
                    if (found != null)
                    {
                        return found;
                    }
                }
            }

            Debug.LogError($"{name}: no reference \"{p_name}\" of type {typeof(T).Name}");
            return null;
        }

        /// <summary>
        /// It collects entries of every name that resolve to T, in list order, and returns an empty
        /// array when none do.
        /// </summary>
        public T[] GetAllReferencesOfType<T>() where T : Object
        {
            var found = new List<T>();
            foreach (var reference in _references)
            {
                T resolved = Resolve<T>(reference.Reference);
                if (resolved != null)
                {
                    found.Add(resolved);
                }
            }

            return found.ToArray();
        }

        public RectTransform AddRuntimeElement()
        {
            // With no parent set, copies go under this element itself.
            Transform parent = _runtimeElementsParent != null ? _runtimeElementsParent : transform;
            RectTransform element = Instantiate(_runtimeElementTemplate, parent);
            // Instantiate copies the template's active state. Activating the copy lets the
            // template stay inactive in the view.
            element.gameObject.SetActive(true);
            _runtimeElements.Add(element);
            return element;
        }

        public void DestroyRuntimeElement(RectTransform p_element)
        {
            // Remove returns false for an element that is not in the list, and then nothing is
            // destroyed.
            if (_runtimeElements.Remove(p_element))
            {
                Destroy(p_element.gameObject);
            }
        }

        public void DestroyAllRuntimeElements()
        {
            // Unity's Destroy takes effect at the end of the frame. The objects stay in the
            // hierarchy until then, although the list is cleared at once.
            foreach (var element in _runtimeElements)
            {
                Destroy(element.gameObject);
            }

            _runtimeElements.Clear();
        }

        // A reference stored as a GameObject or a component also yields the other components of its GameObject (and a component its GameObject).
        internal static T Resolve<T>(Object p_reference) where T : Object
        {
            // The exact-type case comes first, so a stored component of type T is returned itself.
            // Otherwise GetComponent would return the first component of that type on its
            // GameObject. Example: a stored Image asked for as RectTransform falls to the third
            // case and yields its GameObject's RectTransform. Asked for as GameObject, it yields
            // its GameObject through the fourth case. A null reference matches no type pattern and
            // returns null by default.
            switch (p_reference)
            {
                case T direct:
                    return direct;
                case GameObject gameObject when typeof(Component).IsAssignableFrom(typeof(T)):
                    return gameObject.GetComponent(typeof(T)) as T;
                case Component component when typeof(Component).IsAssignableFrom(typeof(T)):
                    return component.GetComponent(typeof(T)) as T;
                case Component component:
                    return component.gameObject as T;
                default:
                    return null;
            }
        }
    }

    /// <summary>The view of a panel: its scheme, its elements, its sub-panels and tooltips (found by GameObject name).</summary>
    public class PanelReferences : MonoBehaviour
    {
        /// <summary>
        /// UiSceneManager.CreatePanel calls CreatePanelController on this scheme without a null
        /// check.
        /// </summary>
        [SerializeField] private PanelControllerSchemeSO _scheme;
        /// <summary>
        /// The arrays start empty, so loops over them run zero times when nothing is assigned in
        /// the inspector.
        /// </summary>
        [SerializeField] private UiElement[] _panelElements = new UiElement[0];
        [SerializeField] private PanelReferences[] _subPanels = new PanelReferences[0];
        [SerializeField] private TooltipReferences[] _tooltips = new TooltipReferences[0];
        /// <summary>
        /// When this is left empty, PanelController shows and hides the panel by switching its
        /// GameObject on and off.
        /// </summary>
        [SerializeField] private CanvasGroup _canvasGroup;

        public PanelControllerSchemeSO Scheme => _scheme;
        public UiElement[] PanelElements => _panelElements;
        /// <summary>
        /// Sub-panel controllers are keyed by these GameObjects' names. With a duplicate name, the
        /// last one is kept.
        /// </summary>
        public PanelReferences[] SubPanels => _subPanels;
        /// <summary>
        /// PanelController keys tooltips by GameObject name, so with a duplicate name the last one
        /// wins.
        /// </summary>
        public TooltipReferences[] Tooltips => _tooltips;
        public CanvasGroup CanvasGroup => _canvasGroup;
    }

    /// <summary>The view of a tooltip: its texts by name.</summary>
    public class TooltipReferences : MonoBehaviour
    {
        [SerializeField] private List<NamedReference> _texts = new List<NamedReference>();

        private Dictionary<string, TextMeshProUGUI> _textsByName;

        public Dictionary<string, TextMeshProUGUI> Texts
        {
            get
            {
                // The table is built on first access and never rebuilt, so later changes to _texts
                // are not seen. With a duplicate name the last entry wins. An entry that does not
                // resolve to TextMeshProUGUI is stored with a null value.
                if (_textsByName == null)
                {
                    _textsByName = new Dictionary<string, TextMeshProUGUI>();
                    foreach (var text in _texts)
                    {
                        _textsByName[text.Name] = UiElement.Resolve<TextMeshProUGUI>(text.Reference);
                    }
                }

                return _textsByName;
            }
        }
    }
}
