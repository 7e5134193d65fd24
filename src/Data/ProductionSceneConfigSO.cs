/*
 * Asset holding the item categories and tutorial note used by the production scene. The tool
 * assembly stage compares each created item's category with the armor and shield categories here
 * to decide whether to apply the armor and shield modifier.
 */
using ElleLia.VF.Items.Data;
using ElleLia.VF.Tutorial.Notes.Logic;
using UnityEngine;

namespace ElleLia.VF.Production.Data
{
    [CreateAssetMenu(menuName = "Configs/Production/Production Scene Config", fileName = "Production_Scene_Config")]
    public class ProductionSceneConfigSO : ScriptableObject
    {
        [SerializeField]
        private ItemCategorySO _pliersCategory;
        [SerializeField]
        private ItemCategorySO _ingotsCategory;
        [SerializeField]
        private ItemCategorySO _armorsCategory;
        [SerializeField]
        private ItemCategorySO _shieldsCategory;
        
        [SerializeField]
        private TutorialNoteSO _pliersRadialNote;

        public ItemCategorySO PliersCategory => _pliersCategory;

        public ItemCategorySO IngotsCategory => _ingotsCategory;

        public ItemCategorySO ArmorsCategory => _armorsCategory;

        public ItemCategorySO ShieldsCategory => _shieldsCategory;
        
        public TutorialNoteSO PliersRadialNote => _pliersRadialNote;
    }
}
