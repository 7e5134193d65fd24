/*
 * Asset describing one anvil recipe: the bar it consumes, a work time, the item it outputs, a
 * preview image, and position and rotation offsets for instantiation, both zero by default. Every
 * value is exposed read-only.
 */
using ElleLia.VF.Items.Data;
using Sirenix.OdinInspector;
using UnityEngine;

namespace ElleLia.VF.Production.Data
{
    [CreateAssetMenu(menuName = "Schemes/Production/Anvil item scheme", fileName = "Anvil_Scheme")]
    public class AnvilItemSchemeSO : SerializedScriptableObject
    {
        [SerializeField] private BarSchemeSO _barScheme;
        [SerializeField] private float _time;
        [SerializeField] private Vector3 _instantiationPositionOffset = Vector3.zero;
        [SerializeField] private Vector3 _instantiationRotationOffset = Vector3.zero;
        [SerializeField] private InspectorItem _output2;
        [SerializeField] private Sprite _renderImage;

        public BarSchemeSO BarScheme => _barScheme;

        public float Time => _time;

        public Vector3 InstantiationPositionOffset => _instantiationPositionOffset;

        public Vector3 InstantiationRotationOffset => _instantiationRotationOffset;

        /// <summary>
        /// Output is the item that anvil lookups match by ElementID. When pricing, the bar's value
        /// is divided by its amount.
        /// </summary>
        public InspectorItem Output => _output2;

        public Sprite RenderImage => _renderImage;
    }
}
