/*
 * Holds the inspector-assigned array of material elements for tool assembly ingredients.
 */
using System;
using UnityEngine;

namespace ElleLia.VF.Production.Presentation
{
    [Serializable]
    public class ToolAssemblyUiIngredientsReferences : MonoBehaviour
    {
        [SerializeField] private ToolAssemblyUiMaterial[] _ingredients;

        public ToolAssemblyUiMaterial[] Ingredients => _ingredients;
    }
}
