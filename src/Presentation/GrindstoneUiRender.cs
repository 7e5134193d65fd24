/*
 * Holds presets, set in the inspector, that give a tool model's position and rotation offsets by
 * item category. GetPreset returns the first preset, in array order, that lists the category, or
 * null when none does.
 */
using ElleLia.VF.Items.Data;
using UnityEngine;

namespace ElleLia.VF.Production.Presentation {
    public class GrindstoneUiRender : MonoBehaviour {
        [SerializeField] private GrindstoneUiRenderPreset[] _presets;

        /// <summary>
        /// Categories are compared by reference. If a category appears in two presets, the earlier
        /// preset wins.
        /// </summary>
        public GrindstoneUiRenderPreset GetPreset(ItemCategorySO p_itemCategory) {
            foreach (GrindstoneUiRenderPreset t_preset in _presets) {
                foreach (ItemCategorySO t_category in t_preset.Categories) {
                    if ( t_category == p_itemCategory ) {
                        return t_preset;
                    }
                }
            }

            return null;
        }
    }

    [System.Serializable]
    public class GrindstoneUiRenderPreset {
        [SerializeField] private ItemCategorySO[] _categories;
        [SerializeField] private Vector3 _positionOffset;
        /// <summary>
        /// Read as Euler angles through Quaternion.Euler.
        /// </summary>
        [SerializeField] private Vector3 _rotationOffset;

        public ItemCategorySO[] Categories => _categories;
        public Vector3 PositionOffset => _positionOffset;
        public Vector3 RotationOffset => _rotationOffset;
    }
}
