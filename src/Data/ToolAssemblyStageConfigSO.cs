/*
 * Creatable stage config for a tool assembly station. It holds the assembly type, the scheme
 * categories, one animation per weapon kind (one-handed, two-handed, bow, arrows), item category
 * groups for the same four kinds, a custom progress flag and four UI sounds. Odin BoxGroup and
 * FoldoutGroup attributes only group fields in the Inspector; every value is read through a
 * read-only property.
 */
using AK.Wwise;
using ElleLia.Core.Animator.Data;
using ElleLia.VF.Items.Data;
using ElleLia.VF.Settlement.Data;
using Sirenix.OdinInspector;
using UnityEngine;
using Event = AK.Wwise.Event;

namespace ElleLia.VF.Production.Data
{
    [CreateAssetMenu(menuName = "Configs/Production/Tool Assembly/Tool Assembly Stage Config",
                     fileName = "Tool_Assembly_Stage_Config")]
    public class ToolAssemblyStageConfigSO : WorkStationStageConfigSO
    {
        /// <summary>
        /// ToolAssemblyType is a flags enum, so one field can hold several assembly kinds combined.
        /// </summary>
        [SerializeField] private ToolAssemblyType _assemblyType;
        
        [SerializeField] private ToolAssemblyCategorySO[] _categories;

        /// <summary>
        /// The four animations and the four category groups below run parallel by kind: one-handed,
        /// two-handed, bow and arrows.
        /// </summary>
        [BoxGroup("Animations")]
        [SerializeField] private AnimationDataSO _animationOneHanded;
        [BoxGroup("Animations")]
        [SerializeField] private AnimationDataSO _animationTwoHanded;
        [BoxGroup("Animations")]
        [SerializeField] private AnimationDataSO _animationBow;
        [BoxGroup("Animations")]
        [SerializeField] private AnimationDataSO _animationArrows;

        [SerializeField] private bool _hasCustomProgress;
        
        [BoxGroup("Available Categories")]
        [SerializeField] private ItemCategoriesGroupSO _oneHandedCategories;
        [BoxGroup("Available Categories")]
        [SerializeField] private ItemCategoriesGroupSO _twoHandedCategories;
        [BoxGroup("Available Categories")]
        [SerializeField] private ItemCategoriesGroupSO _bowCategories;
        [BoxGroup("Available Categories")]
        [SerializeField] private ItemCategoriesGroupSO _arrowsCategories;

        [FoldoutGroup("SFXs")]
        [SerializeField] private Event _categoryChangedSFX;
        [FoldoutGroup("SFXs")]
        [SerializeField] private Event _labelPressedSFX;
        [FoldoutGroup("SFXs")]
        [SerializeField] private Event _schemePressedSFX;
        [FoldoutGroup("SFXs")]
        [SerializeField] private Event _craftButtonSFX;

        public ToolAssemblyType      AssemblyType             => _assemblyType;
        public ToolAssemblyCategorySO[] Categories             => _categories;
        public AnimationDataSO       AnimationOneHanded       => _animationOneHanded;
        public AnimationDataSO       AnimationTwoHanded       => _animationTwoHanded;
        public AnimationDataSO       AnimationBow             => _animationBow;
        public AnimationDataSO       AnimationArrows          => _animationArrows;
        public bool                  HasCustomProgress        => _hasCustomProgress;
        public ItemCategoriesGroupSO OneHandedCategories      => _oneHandedCategories;
        public ItemCategoriesGroupSO TwoHandedCategories      => _twoHandedCategories;
        /// <summary>
        /// The property is named BowsCategories while its field is _bowCategories; callers use the
        /// plural name.
        /// </summary>
        public ItemCategoriesGroupSO BowsCategories           => _bowCategories;
        public ItemCategoriesGroupSO ArrowsCategories         => _arrowsCategories;
        public Event                 CategoryChangedSFX       => _categoryChangedSFX;
        /// <summary>
        /// SchemePressedSFX and LabelPressedSFX are declared in the opposite order from their
        /// fields, but each returns its own field.
        /// </summary>
        public Event                 SchemePressedSFX         => _schemePressedSFX;
        public Event                 LabelPressedSFX          => _labelPressedSFX;
        public Event                 CraftButtonSFX           => _craftButtonSFX;
    }
}
