// Stand-in for UnityEngine's Transform (the engine is not rebuilt): the hierarchy and local/world placement.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        private Transform _parent;
        private List<Transform> _children = new List<Transform>();

        public Vector3 localPosition { get; set; } = Vector3.zero;

        public Quaternion localRotation { get; set; } = Quaternion.identity;

        public Vector3 localScale { get; set; } = Vector3.one;

        internal List<Transform> Children => _children;

        #region Hierarchy

        public Transform parent
        {
            get => _parent;
            set => SetParent(value);
        }

        public int childCount => _children.Count;

        public Transform GetChild(int p_index) => _children[p_index];

        public void SetParent(Transform p_parent) => SetParent(p_parent, true);

        public void SetParent(Transform p_parent, bool p_worldPositionStays)
        {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            AttachTo(p_parent);
            if (p_worldPositionStays)
            {
                SetPositionAndRotation(worldPosition, worldRotation);
            }
            if (gameObject.activeInHierarchy)
            {
                gameObject.AwakeHierarchy();
            }
        }

        public void SetAsFirstSibling() => SetSiblingIndex(0);

        public void SetAsLastSibling()
        {
            if (_parent == null)
            {
                return;
            }
            _parent._children.Remove(this);
            _parent._children.Add(this);
        }

        public void SetSiblingIndex(int p_index)
        {
            if (_parent == null)
            {
                return;
            }
            _parent._children.Remove(this);
            _parent._children.Insert(System.Math.Clamp(p_index, 0, _parent._children.Count), this);
        }

        /// <summary>
        /// Roots give 0 and keep their order here, whereas Unity orders root objects within the
        /// scene.
        /// </summary>
        public int GetSiblingIndex() => _parent == null ? 0 : _parent._children.IndexOf(this);

        #endregion

        #region World placement

        /// <summary>
        /// Scales multiply axis by axis, ignoring rotation; Unity derives lossyScale and
        /// TransformPoint from the full matrices, so results differ under a rotated parent with
        /// non-uniform scale.
        /// </summary>
        public Vector3 lossyScale => _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale);

        public Vector3 position
        {
            get => _parent == null ? localPosition : _parent.TransformPoint(localPosition);
            set => localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => _parent == null ? localRotation : _parent.rotation * localRotation;
            set => localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }

        public void SetPositionAndRotation(Vector3 p_position, Quaternion p_rotation)
        {
            position = p_position;
            rotation = p_rotation;
        }

        public void SetLocalPositionAndRotation(Vector3 p_localPosition, Quaternion p_localRotation)
        {
            localPosition = p_localPosition;
            localRotation = p_localRotation;
        }

        public Vector3 TransformPoint(Vector3 p_point) => position + rotation * Vector3.Scale(lossyScale, p_point);

        public Vector3 InverseTransformPoint(Vector3 p_point)
        {
            Vector3 local = Quaternion.Inverse(rotation) * (p_point - position);
            Vector3 scale = lossyScale;
            return new Vector3(Divide(local.x, scale.x), Divide(local.y, scale.y), Divide(local.z, scale.z));
        }

        private static float Divide(float p_value, float p_by) => p_by == 0f ? 0f : p_value / p_by;

        #endregion

        #region Engine side

        // Hands parent, children and placement over to a replacing transform (Transform -> RectTransform).
        internal void MoveTo(Transform p_other)
        {
            p_other._parent = _parent;
            p_other._children = _children;
            if (_parent != null)
            {
                _parent._children[_parent._children.IndexOf(this)] = p_other;
            }
            foreach (Transform child in _children)
            {
                child._parent = p_other;
            }
            p_other.localPosition = localPosition;
            p_other.localRotation = localRotation;
            p_other.localScale = localScale;
            MarkDestroyed();
        }

        // Re-parents without running Awake (used while a clone is being assembled).
        internal void AttachTo(Transform p_parent)
        {
            _parent?._children.Remove(this);
            _parent = p_parent;
            _parent?._children.Add(this);
        }

        // A fresh clone starts without parent or children (its list must not be shared with the original).
        internal void ClearHierarchy()
        {
            _parent = null;
            _children = new List<Transform>();
        }

        #endregion
    }
}
