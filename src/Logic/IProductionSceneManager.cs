/*
 * Scene-level production contract exposing the production config, a set of float modifiers,
 * workstation scheme replacements and sawyer output amounts. Each modifier has a getter paired
 * with an event of the same name prefixed with On, typed as a float delegate.
 */
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using ElleLia.VF.LargeResources.Data;
using ElleLia.VF.Production.Data;
using ElleLia.VF.Settlement.Data;

namespace ElleLia.VF.Production.Logic
{
    public interface IProductionSceneManager : ILogicManager<ISceneContainer>, IDisposeElement
    {
        ProductionSceneConfigSO Config { get; }
        
        float GetToolsDurabilityModifier();
        event Helpers.FloatDelegate OnGetToolsDurabilityModifier;
        
        float GetClothsDurabilityModifier();
        event Helpers.FloatDelegate OnGetClothsDurabilityModifier;

        float GetArmorsAndShieldsStatisticsModifier();
        event Helpers.FloatDelegate OnGetArmorsAndShieldsStatisticsModifier;

        float GetPotionsModifier();
        event Helpers.FloatDelegate OnGetPotionsModifier;

        float GetTanningCauldronTimeModifier();
        event Helpers.FloatDelegate OnGetTanningCauldronTimeModifier;

        float GetFoodModifier();
        event Helpers.FloatDelegate OnGetFoodModifier;

        /// <summary>
        /// Replacements are added and removed by instance, looked up by the scheme they apply to,
        /// and applied to a whole scheme array by CreateSchemesWithReplacements, which returns an
        /// array.
        /// </summary>
        void AddSchemeReplacement(WorkStationSchemeReplacement p_schemeReplacement);

        void RemoveSchemeReplacement(WorkStationSchemeReplacement p_schemeReplacement);

        WorkStationSchemeReplacement GetSchemeReplacement(WorkStationItemSchemeSO p_scheme);
        
        WorkStationItemSchemeSO[] CreateSchemesWithReplacements(WorkStationItemSchemeSO[] p_schemes);

        /// <summary>
        /// The setter takes a resource type together with an amount, while the getter is keyed by
        /// resource type alone.
        /// </summary>
        void SetSawyerOutputAmount(SawyerStationReferenceAmount p_referenceAmount);
        
        int GetSawyerOutputAmount(LargeResourceTypeSO p_resourceType);
    }
}
