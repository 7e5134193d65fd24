// Stand-in for UnityEngine's Object (the engine is not rebuilt): name, Instantiate (deep clone with reference remapping), Destroy and Unity's "destroyed == null".
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private static int _nextInstanceId = 1;

        private string _name = string.Empty;
        private int _instanceId = _nextInstanceId++;
        internal bool _destroyed;

        public virtual string name
        {
            get => _name;
            set => _name = value;
        }

        public override string ToString() => $"{name} ({GetType().Name})";

        #region Null semantics

        // A destroyed object compares equal to null, as in Unity.
        private static bool IsNull(Object p_object) => ReferenceEquals(p_object, null) || p_object._destroyed;

        public static bool operator ==(Object p_a, Object p_b)
        {
            bool aNull = IsNull(p_a);
            bool bNull = IsNull(p_b);
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(p_a, p_b);
        }

        public static bool operator !=(Object p_a, Object p_b) => !(p_a == p_b);

        public static implicit operator bool(Object p_object) => !IsNull(p_object);

        public override bool Equals(object p_other) => p_other is Object other ? this == other : p_other == null && IsNull(this);

        public override int GetHashCode() => _instanceId;

        #endregion

        #region Destroy

        /// <summary>
        /// Destruction takes effect at once here, whereas Unity waits until after the current
        /// Update loop, and OnDestroy is never sent.
        /// </summary>
        public static void Destroy(Object p_object)
        {
            if (IsNull(p_object))
            {
                return;
            }
            switch (p_object)
            {
                case GameObject gameObject:
                    gameObject.DestroyHierarchy();
                    break;
                case Component component:
                    component.gameObject.RemoveComponent(component);
                    break;
                default:
                    p_object._destroyed = true;
                    break;
            }
        }

        #endregion

        #region Instantiate

        public static T Instantiate<T>(T p_original) where T : Object => (T)CloneObject(p_original, null);

        public static T Instantiate<T>(T p_original, Transform p_parent) where T : Object => (T)CloneObject(p_original, p_parent);

        private static Object CloneObject(Object p_original, Transform p_parent)
        {
            if (IsNull(p_original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }

            // Cloning a component clones its whole GameObject and returns the matching component.
            GameObject rootOriginal = p_original switch
            {
                GameObject gameObject => gameObject,
                Component component => component.gameObject,
                _ => null
            };

            if (rootOriginal == null)
            {
                var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
                Object copy = p_original.ShallowClone();
                map[p_original] = copy;
                RemapFields(copy, map);
                copy.name = p_original.name + "(Clone)";
                return copy;
            }

            var remap = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject rootClone = rootOriginal.CloneStructure(remap);
            foreach (object clone in new List<object>(remap.Values))
            {
                if (clone is Component)
                {
                    RemapFields(clone, remap);
                }
            }
            rootClone.name = rootOriginal.name + "(Clone)";
            if (p_parent != null)
            {
                rootClone.transform.SetParent(p_parent, false);
            }
            rootClone.AwakeHierarchy();
            return (Object)remap[p_original];
        }

        internal Object ShallowClone()
        {
            // Unity copies only serialized fields into a clone; this copy takes every field of the
            // original, private and non-serialized ones included.
            var clone = (Object)MemberwiseClone();
            clone._instanceId = _nextInstanceId++;
            clone._destroyed = false;
            return clone;
        }

        // Walks every instance field (incl. private and base-class ones) and replaces references to the
        // original hierarchy with their clones; arrays, lists and [Serializable] plain objects are copied.
        // Event/delegate fields are cleared: Unity never serializes them, so a clone has no subscribers.
        private static void RemapFields(object p_target, Dictionary<object, object> p_map)
        {
            for (Type type = p_target.GetType(); type != null && type != typeof(Object); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.FieldType.IsPrimitive || field.FieldType.IsEnum || field.FieldType == typeof(string))
                    {
                        continue;
                    }
                    object value = field.GetValue(p_target);
                    object copied = typeof(Delegate).IsAssignableFrom(field.FieldType) ? null : CopyValue(value, p_map);
                    if (!ReferenceEquals(copied, value) || copied != null && copied.GetType().IsValueType)
                    {
                        field.SetValue(p_target, copied);
                    }
                }
            }
        }

        private static object CopyValue(object p_value, Dictionary<object, object> p_map)
        {
            if (p_value == null || p_value is string || p_value.GetType().IsPrimitive || p_value.GetType().IsEnum)
            {
                return p_value;
            }
            if (p_value is Object)
            {
                return p_map.TryGetValue(p_value, out object mapped) ? mapped : p_value;
            }
            if (p_map.TryGetValue(p_value, out object done))
            {
                return done;
            }
            Type type = p_value.GetType();
            if (p_value is Array array)
            {
                var arrayCopy = (Array)array.Clone();
                p_map[p_value] = arrayCopy;
                for (int i = 0; i < arrayCopy.Length; i++)
                {
                    arrayCopy.SetValue(CopyValue(arrayCopy.GetValue(i), p_map), i);
                }
                return arrayCopy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var listCopy = (IList)Activator.CreateInstance(type);
                p_map[p_value] = listCopy;
                foreach (object item in (IList)p_value)
                {
                    listCopy.Add(CopyValue(item, p_map));
                }
                return listCopy;
            }
            if (!type.IsDefined(typeof(SerializableAttribute), false) || type.Namespace != null && type.Namespace.StartsWith("System"))
            {
                return p_value;
            }
            // A boxed struct is already a copy; a class instance is cloned first.
            object copy = type.IsValueType ? p_value : MemberwiseCloneMethod.Invoke(p_value, null);
            if (!type.IsValueType)
            {
                p_map[p_value] = copy;
            }
            RemapFields(copy, p_map);
            return copy;
        }

        private static readonly MethodInfo MemberwiseCloneMethod = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        #endregion
    }
}
