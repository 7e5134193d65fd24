/*
 * Base types for database assets: an element with a serialized ID and a display name, and a
 * database that lists its elements. The typed database serves its array both as plain elements,
 * which DatabasesContainer scans across all databases, and for lookup by ID within one database.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ElleLia.Core.Architecture.Data
{
    /// <summary>An asset that can be found in a database by its ID.</summary>
    public abstract class DatabaseElementSO : ScriptableObject
    {
        [SerializeField] private UintID _elementID;

        public UintID ElementID => _elementID;
        public virtual string ElementName => name;
    }

    public abstract class DatabaseSO : ScriptableObject
    {
        public abstract IEnumerable<DatabaseElementSO> GetDatabaseElements();
    }

    public abstract class DatabaseSO<T> : DatabaseSO where T : DatabaseElementSO
    {
        [SerializeField] protected T[] _elements = new T[0];

        public virtual T[] Elements
        {
            get => _elements;
            set => _elements = value;
        }

        public override IEnumerable<DatabaseElementSO> GetDatabaseElements() => Elements;

        /// <summary>
        /// A linear scan that skips null entries and returns the first element with the ID, or
        /// null.
        /// </summary>
        public T GetElementByID(UintID p_id)
        {
            foreach (var element in Elements)
            {
                if (element != null && element.ElementID == p_id)
                {
                    return element;
                }
            }

            return null;
        }
    }
}
