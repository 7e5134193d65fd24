/*
 * Tracks which workstation item schemes have been crafted and unlocks the achievement once every
 * scheme in the required list is in the crafted set. Initialize resolves the workstation scene
 * manager, and AttachEvents needs it, so Initialize must run first. AttachEvents subscribes to the
 * crafted event of existing TStage stages, and to OnObjectAdded so that stages on workstations
 * added later also report. The crafted set is saved as element IDs under key 0 and rebuilt on load
 * by looking each ID up in the workstation items database.
 */
using System.Collections.Generic;
using System.Linq;
using ElleLia.Core.Architecture;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Save.Logic;
using ElleLia.VF.Achievements.Logic;
using ElleLia.VF.Settlement.Data;
using ElleLia.VF.Settlement.Logic;
using Sirenix.Utilities;
using UnityEngine;

namespace ElleLia.VF.Production.Logic
{
    public abstract class ProductionAchievementController<TScheme,TStage> : AchievementController
        where TScheme : WorkStationItemSchemeSO
        where TStage : IWorkStationAchievementStage<TScheme>
    {
        /// <summary>
        /// Required schemes from the constructor. If the array is empty, IsConditionMet is true on
        /// the first craft.
        /// </summary>
        private readonly TScheme[] _schemesToCraft;
        /// <summary>
        /// A set, so crafting the same scheme again counts only once toward the condition.
        /// </summary>
        private readonly HashSet<TScheme> _craftedSchemes  = new HashSet<TScheme>();
        private IWorkStationsSceneManager _workStationsSceneManager;
        
        protected ProductionAchievementController(AchievementControllerArgs p_args, TScheme[] p_schemesToCraft) : base(p_args)
        {
            _schemesToCraft = p_schemesToCraft;
        }

        public override void Initialize()
        {
            // DetachEvents and AttachEvents dereference this without a null check.
            _workStationsSceneManager = Container.GetElement<IWorkStationsSceneManager>(true);
        }

        public override void Dispose()
        {
            
        }

        public sealed override void AttachEvents()
        {
            // Existing stages are wired below; this covers workstations that appear after
            // attaching.
            _workStationsSceneManager.OnObjectAdded += WorkStationObjectAdded;
            foreach (var stage in _workStationsSceneManager.GetStages<TStage>())
            {
                stage.OnSchemeCrafted += SchemeCraftedHandler;
            }
        }

        public sealed override void DetachEvents()
        {
            _workStationsSceneManager.OnObjectAdded -= WorkStationObjectAdded;
            foreach (var stage in _workStationsSceneManager.GetStages<TStage>())
            {
                stage.OnSchemeCrafted -= SchemeCraftedHandler;
            }
        }

        private void WorkStationObjectAdded(IWorkStationObjectManager p_workStationObject)
        {
            foreach (var stage in p_workStationObject.Stages)
            {
                // Stages of other types on the new workstation are skipped.
                if(stage is not TStage achievementStage)
                    continue;
                
                achievementStage.OnSchemeCrafted += SchemeCraftedHandler;
            }
        }
        
        public sealed override string GetSaveRegisterID()
        {
            return "acc9d458-fa1d-4372-954b-f294fe7e5da0";
        }
        
        public sealed override void Save(ISaveRegisterController p_register)
        {
            // Key 0 must match the key read in Load.
            p_register.SetValue((uint)0,  _craftedSchemes.Select((x) => x.ElementID).ToArray());
        }

        public sealed override void Load(ILoadRegisterController p_register)
        {
            var database = Container.Project.Databases.GetElement<WorkStationItemsDatabaseSO>(true);

            // Loaded IDs are added to whatever the set already holds. An unknown ID or a scheme of
            // another type is logged and skipped.
            foreach (var id in p_register.GetValue<UintID[]>(0))
            {
                var schemeInterface = database.GetElementByID(id, false);
                if (schemeInterface == null)
                {
                    Debug.LogError($"Failed to load food with ID {id}!");
                    continue;
                }
                
                if (schemeInterface is not TScheme scheme)
                {
                    Debug.LogError($"Scheme {schemeInterface.ElementName} is not type {typeof(TScheme).GetNiceFullName()}");
                    continue;
                }
                
                _craftedSchemes.Add(scheme);
            }
        }

        /// <summary>
        /// Load never runs this check, so a restored set only unlocks on the next craft. With
        /// required {A, B}: crafting A leaves the condition false, and then crafting B makes it
        /// true and calls Unlock.
        /// </summary>
        private void SchemeCraftedHandler(TScheme p_scheme)
        {
            _craftedSchemes.Add(p_scheme);

            if (IsConditionMet())
            {
                Unlock();
            }
        }

        private bool IsConditionMet()
        {
            foreach (var scheme in _schemesToCraft)
            {
                if(!_craftedSchemes.Contains(scheme))
                    return false;
            }

            return true;
        }
    }
}
