/*
 * Runs the herbal workstation stage. It owns a fixed set of potion processing slots and the potion
 * schemes found in the project's workstation item database. Slot events pass up through it: taking
 * a potion out of a slot is raised again as OnSchemeCrafted for quests and achievements, and slot
 * changes play start or finish sounds. Saving gives each slot its own runtime register and stores
 * the array of their GUIDs. Loading walks that array back in the same order.
 */
using System;
using System.Collections.Generic;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Save.Logic;
using ElleLia.VF.DateTime.Logic;
using ElleLia.VF.Items.Inventory.Equipment.Logic;
using ElleLia.VF.Save.Logic;
using ElleLia.VF.Settlement.Data;
using ElleLia.VF.Settlement.Logic;
using UnityEngine;
using ElleLia.VF.Extraction.Logic;
using ElleLia.VF.Interaction.Logic;
using ElleLia.VF.Items.Inventory.Data;
using ElleLia.VF.LargeResources.Logic;
using ElleLia.VF.Movement.Data;
using ElleLia.Core.Events.Data;

namespace ElleLia.VF.Production.Logic
{
    public class HerbalStageManager : WorkStationStageManager, ISavableObjectManager, IWorkStationAchievementStage<PotionProductionSchemeSO>
    {
        public event Action<PotionProductionSchemeSO> OnSchemeCrafted;

        private const int PROCESSING_SLOTS_COUNT = 3;
        
        private readonly HerbalStationStageConfigSO _herbalConfig;
        
		public List<PotionProductionSchemeSO> PotionSchemes => _potionSchemes;
        public List<PotionProcessingSlot> ProcessingSlots => _processingSlots;
        
        private readonly List<PotionProductionSchemeSO> _potionSchemes;
        private readonly List<PotionProcessingSlot> _processingSlots;

        public string SaveRegisterID => "a206b2a7-514b-45ab-9d90-23b3cb0e9f9d";

        public bool CanSaveObject => true;

        public HerbalStageManager(IObjectContainer p_container, HerbalStationStageConfigSO p_herbalConfig, WorkStationStageData p_data)
            : base(p_container, p_herbalConfig, p_data)
        {
            _herbalConfig = p_herbalConfig;
            // The capacity of 32 presizes the list and does not limit how many schemes are added.
            _potionSchemes = new List<PotionProductionSchemeSO>(32);
            _processingSlots = new List<PotionProcessingSlot>();
            CreateSlots();
            
            FetchPotionsFromDatabase();
        }

        private void CreateSlots()
        {
            var dateTimeManager = Container.Scene.GetElement<IDateTimeSceneManager>();

            for (int i = 0; i < PROCESSING_SLOTS_COUNT; i++)
            {
                var slot = new PotionProcessingSlot(dateTimeManager);
                // The lambda captures the slot declared inside the loop body, so each handler gets
                // its own slot rather than the last one created.
                slot.OnChange += () => SlotChangedHandler(slot);
                slot.OnTaken += TakenSlotHandler;
                _processingSlots.Add(slot);
            }
        }

        private void TakenSlotHandler(PotionProductionSchemeSO p_potionScheme)
        {
            OnSchemeCrafted?.Invoke(p_potionScheme);
        }

        private void FetchPotionsFromDatabase()
        {
            // Reads the first database of this type and keeps its potion scheme elements in
            // database order.
            var db = Container.Scene.Project.Databases.GetDatabasesOfType<WorkStationItemsDatabaseSO>()[0];
            for (var i = 0; i < db.Elements.Length; i++)
            {
                if (db.Elements[i] is PotionProductionSchemeSO potionScheme)
                {
                    _potionSchemes.Add(potionScheme);
                }
            }
        }

        
        public void Save(ISaveRegisterController p_register)
        {
            Guid[] slotsGuids = new Guid[_processingSlots.Count];
            for (int i = 0; i < _processingSlots.Count; i++)
            {
                slotsGuids[i] = p_register.CreateRuntimeRegister(PotionProcessingSlot.SAVE_REGISTER_ID);
                p_register.SubscribeRuntimeRegisterSaveCallback(slotsGuids[i], _processingSlots[i].Save);
            }
            
            // Key 0 holds the GUIDs in slot order. Load relies on this order to pair each GUID
            // with the slot at the same index.
            p_register.SetValue(0u, slotsGuids);
        }
        
        public void Load(ILoadRegisterController p_register)
        {
            var slotsGuids = p_register.GetValue<Guid[]>(0u);
            // Pairs by index up to the shorter length. With 3 slots and 2 saved GUIDs, the third
            // slot keeps its fresh state, and extra GUIDs are ignored.
            for (int i = 0; i < Math.Min(_processingSlots.Count, slotsGuids.Length); i++)
            {
                var slot = _processingSlots[i];
                p_register.SubscribeRuntimeRegisterLoadCallback(slotsGuids[i],
                    (register) => slot.Load(register, Container.Scene));
            }
        }
        
        private void SlotChangedHandler(PotionProcessingSlot p_slot)
        {
            // TakeFromSlot clears the scheme before raising OnChange, so taking a potion out plays
            // no sound.
            if (p_slot.PotionProduction == null)
            {
                return;
            }
            
            _audioManager.Post(p_slot.IsDone ? _herbalConfig.FinishPotionSfx : _herbalConfig.StartPotionSfx, Container.GameObject);
        }
    }
}
