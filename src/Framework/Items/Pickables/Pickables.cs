using System;
using System.Collections.Generic;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using ElleLia.VF.Items.Data;
using ElleLia.VF.Items.Inventory.Logic;
using UnityEngine;
using UnityEngine.Analytics;
using Object = UnityEngine.Object;

namespace ElleLia.VF.Extraction.Logic
{
    /// <summary>Items lying in the world, waiting to be picked up.</summary>
    public interface IPickableSceneManager
    {
        /// <summary>Spawns the scheme's model as a pickable of one item; null if the scheme has no model.</summary>
        IPickableObjectManager CreatePickable(ItemSchemeSO p_scheme);

        /// <summary>Spawns a prefab that carries a PickableInstaller; null if it has none.</summary>
        IPickableObjectManager CreatePickable(GameObject p_prefab);
    }

    public interface IPickableObjectManager
    {
        /// <summary>Raised once picked, with the stack that went into the picker's inventory.</summary>
        event Action<IPickableObjectManager, ItemStack> OnPicked;

        IObjectContainer Container { get; }

        /// <summary>Destroy the object once picked (otherwise it is only deactivated).</summary>
        bool ForceDestroyAfterPickup { get; set; }

        void SetAmount(int p_amount);
    }

    public class PickableSceneManager : LogicManager<ISceneContainer>, IPickableSceneManager
    {
        private readonly List<PickableObjectManager> _pickables = new();

        public IReadOnlyList<PickableObjectManager> Pickables => _pickables;

        public PickableSceneManager(ISceneContainer p_container) : base(p_container)
        {
        }

        public IPickableObjectManager CreatePickable(ItemSchemeSO p_scheme)
        {
            var prefab = (p_scheme?.Data as IPrefabItemData)?.GetPrefab(Gender.Unknown, false);
            if (prefab == null)
            {
                return null;
            }

            var container = new ObjectContainer(Container, Object.Instantiate(prefab));
            return Track(new PickableObjectManager(container, p_scheme.CreateEntityInstance(Container), 1));
        }

        public IPickableObjectManager CreatePickable(GameObject p_prefab)
        {
            if (p_prefab == null)
            {
                return null;
            }

            return Container.InstantiatePrefabForManager<IPickableObjectManager>(p_prefab);
        }

        /// <summary>Keeps the pickable among those lying in the world until it is picked.</summary>
        internal IPickableObjectManager Track(PickableObjectManager p_pickable)
        {
            if (p_pickable != null)
            {
                _pickables.Add(p_pickable);
                p_pickable.OnPicked += (p_picked, _) => _pickables.Remove((PickableObjectManager)p_picked);
            }

            return p_pickable;
        }
    }

    public class PickableObjectManager : LogicManager<IObjectContainer>, IPickableObjectManager
    {
        public event Action<IPickableObjectManager, ItemStack> OnPicked;

        private readonly Item _item;
        private int _amount;

        public bool ForceDestroyAfterPickup { get; set; }
        public bool IsPicked { get; private set; }

        public PickableObjectManager(IObjectContainer p_container, Item p_item, int p_amount) : base(p_container)
        {
            _item = p_item;
            _amount = p_amount;
        }

        public void SetAmount(int p_amount)
        {
            _amount = p_amount;
        }

        /// <summary>Moves the items into the picker's inventory; false if it cannot hold them all.</summary>
        public bool Pick(IObjectContainer p_picker)
        {
            var inventory = p_picker.GetElement<IInventoryObjectManager>(true);
            if (IsPicked || inventory == null || !inventory.Add(_item, _amount))
            {
                return false;
            }

            IsPicked = true;
            OnPicked?.Invoke(this, new ItemStack(Container.Scene, _item, _amount));
            if (ForceDestroyAfterPickup)
            {
                Object.Destroy(Container.GameObject);
            }
            else
            {
                Container.GameObject.SetActive(false);
            }

            return true;
        }
    }

    /// <summary>Makes a prefab a pickable of p_amount items of its scheme, lying in the world.</summary>
    public class PickableInstaller : ObjectContainerInstaller
    {
        [SerializeField] private ItemSchemeSO _scheme;
        [SerializeField] private int _amount = 1;

        public override void Install()
        {
            Container.Scene.GetElement<PickableSceneManager>(true).Track(new PickableObjectManager(Container, _scheme.CreateEntityInstance(Container.Scene), _amount));
        }
    }
}
