/*
 * Stores register definitions whose GUID is kept as a string. The database builds a
 * GUID-to-definition map from its array on first access and reuses it afterwards.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ElleLia.Core.Save.Data
{
    /// <summary>Definition of a kind of register, found by its GUID.</summary>
    public class RegisterDefinitionSO : ScriptableObject
    {
        [SerializeField] private string _id;

        public string ID => _id;
        /// <summary>
        /// Parsed on every access; a malformed string makes the Guid constructor throw
        /// FormatException.
        /// </summary>
        public Guid Guid => new Guid(_id);
    }

    public class SaveElementsDatabaseSO : ScriptableObject
    {
        [SerializeField] private RegisterDefinitionSO[] _registers = new RegisterDefinitionSO[0];

        private Dictionary<Guid, RegisterDefinitionSO> _guidToRegister;

        public IReadOnlyDictionary<Guid, RegisterDefinitionSO> GuidToRegister
        {
            get
            {
                // Built once and cached, so later changes to _registers are not reflected. When
                // two definitions share a GUID, the later one in the array wins.
                if (_guidToRegister == null)
                {
                    _guidToRegister = new Dictionary<Guid, RegisterDefinitionSO>();
                    foreach (var register in _registers)
                    {
                        _guidToRegister[register.Guid] = register;
                    }
                }

                return _guidToRegister;
            }
        }
    }
}
