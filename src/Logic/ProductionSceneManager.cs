/*
 * Scene-level production service with three parts: bonus events combined into multipliers, scheme
 * replacements that expand scheme lists, and sawyer output amounts resolved per resource type.
 * Each Get*Modifier returns 1 when nobody is subscribed. Otherwise it combines the subscribers'
 * values with the Add operation into a bonus and returns 1 plus that bonus, except the tanning
 * cauldron time, which subtracts it. DisposeElement drops every subscriber so the modifiers return
 * to 1.
 */
using System.Collections.Generic;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using ElleLia.Helpers;
using ElleLia.VF.LargeResources.Data;
using ElleLia.VF.Production.Data;
using ElleLia.VF.Production.Forge.Logic;
using ElleLia.VF.Settlement.Data;
using ElleLia.VF.Settlement.Logic;

namespace ElleLia.VF.Production.Logic
{
    public class ProductionSceneManager :
        LogicManager<ISceneContainer>, IProductionSceneManager
    {
        public ProductionSceneConfigSO Config { get; }

        public event FloatDelegate OnGetToolsDurabilityModifier;
        public event FloatDelegate OnGetClothsDurabilityModifier;
        public event FloatDelegate OnGetArmorsAndShieldsStatisticsModifier;
        public event FloatDelegate OnGetPotionsModifier;
        public event FloatDelegate OnGetTanningCauldronTimeModifier;
        public event FloatDelegate OnGetFoodModifier;

        /// <summary>
        /// Holds no duplicates because of the Contains check. Order matters, since
        /// GetSchemeReplacement returns the first match.
        /// </summary>
        private List<WorkStationSchemeReplacement>
            _activeReplacements = new(6);

        private List<SawyerStationReferenceAmount> _activeSawyerAmounts = new(4);

        public ProductionSceneManager(ISceneContainer p_container,
            ProductionSceneConfigSO p_config)
            : base(p_container)
        {
            Config = p_config;
        }

        public void DisposeElement()
        {
            // Setting each event to null removes all of its subscribers at once.
            OnGetToolsDurabilityModifier = null;
            OnGetClothsDurabilityModifier = null;
            OnGetArmorsAndShieldsStatisticsModifier = null;
            OnGetPotionsModifier = null;
            OnGetTanningCauldronTimeModifier = null;
            OnGetFoodModifier = null;
        }

        public float GetToolsDurabilityModifier()
        {
            if (OnGetToolsDurabilityModifier == null)
            {
                return 1f;
            }

            // If the combined bonus comes to 0.35, the method returns 1.35.
            var bonus =
                OnGetToolsDurabilityModifier.InvokeAllMembers(
                    MathDelegateOperation.Add);

            return 1f + bonus;
        }

        public float GetClothsDurabilityModifier()
        {
            if (OnGetClothsDurabilityModifier == null)
            {
                return 1f;
            }

            var bonus =
                OnGetClothsDurabilityModifier.InvokeAllMembers(
                    MathDelegateOperation.Add);

            return 1f + bonus;
        }

        public float GetArmorsAndShieldsStatisticsModifier()
        {
            if (OnGetArmorsAndShieldsStatisticsModifier == null)
            {
                return 1f;
            }

            var bonus =
                OnGetArmorsAndShieldsStatisticsModifier.InvokeAllMembers(
                    MathDelegateOperation.Add);

            return 1f + bonus;
        }

        public float GetPotionsModifier()
        {
            if (OnGetPotionsModifier == null)
            {
                return 1f;
            }

            var bonus =
                OnGetPotionsModifier.InvokeAllMembers(
                    MathDelegateOperation.Add);

            return 1f + bonus;
        }

        public float GetTanningCauldronTimeModifier()
        {
            if (OnGetTanningCauldronTimeModifier == null)
            {
                return 1f;
            }

            var bonus =
                OnGetTanningCauldronTimeModifier.InvokeAllMembers(
                    MathDelegateOperation.Add);

            // Subtracts the bonus: a combined 0.2 gives 0.8.
            return 1f - bonus;
        }

        public float GetFoodModifier()
        {
            if (OnGetFoodModifier == null)
            {
                return 1f;
            }

            var bonus =
                OnGetFoodModifier.InvokeAllMembers(
                    MathDelegateOperation.Add);

            return 1f + bonus;
        }

        #region Scheme replacements

        public void AddSchemeReplacement(WorkStationSchemeReplacement p_schemeReplacement)
        {
            // Duplicates are ignored, with equality decided by Contains on the list.
            if (!_activeReplacements.Contains(p_schemeReplacement))
            {
                _activeReplacements.Add(p_schemeReplacement);
            }
        }

        public void RemoveSchemeReplacement(WorkStationSchemeReplacement p_schemeReplacement)
        {
            // Removes the first equal entry; an absent entry is a no-op.
            _activeReplacements.Remove(p_schemeReplacement);
        }

        public WorkStationSchemeReplacement GetSchemeReplacement(
            WorkStationItemSchemeSO p_scheme)
        {
            foreach (var activeReplacement in _activeReplacements)
            {
                // When several replacements target the same scheme, the first one added wins.
                if (activeReplacement.Scheme == p_scheme)
                {
                    return activeReplacement;
                }
            }

            return null;
        }

        public WorkStationItemSchemeSO[]
            CreateSchemesWithReplacements(WorkStationItemSchemeSO[] p_schemes)
        {
            List<WorkStationItemSchemeSO>
                finalSchemes = new(p_schemes.Length);

            foreach (var scheme in p_schemes)
            {
                var replacement = GetSchemeReplacement(scheme);

                if (replacement == null)
                {
                    finalSchemes.Add(scheme);
                    continue;
                }
                
                // The scheme is swapped for all of its replacements. For example [A, B] with A
                // replaced by [C, D] gives [C, D, B], and an empty replacement list drops A.
                finalSchemes.AddRange(replacement.ReplacementSchemes);
            }

            return finalSchemes.ToArray();
        }

        #endregion

        public void SetSawyerOutputAmount(SawyerStationReferenceAmount p_referenceAmount)
        {
            // Duplicates are ignored.
            if (!_activeSawyerAmounts.Contains(p_referenceAmount))
            {
                _activeSawyerAmounts.Add(p_referenceAmount);
            }
        }

        public int GetSawyerOutputAmount(LargeResourceTypeSO p_resourceType)
        {
            SawyerStationReferenceAmount selected = null;
            foreach (var activeAmount in _activeSawyerAmounts)
            {
                if (activeAmount.ResourceType != p_resourceType)
                {
                    continue;
                }

                // The first match seeds the selection; the check below then selects it again
                // harmlessly.
                if (selected == null)
                {
                    selected = activeAmount;
                }

                // Because of >=, ties go to the later entry. Amounts 2, 5, 5 select the last 5.
                if (activeAmount.Amount >= selected.Amount)
                {
                    selected = activeAmount;
                }
            }

            if (selected == null)
            {
                // Returns 0 when no entry exists for this resource type.
                return 0;
            }


            return selected.Amount;
        }
    }
}
