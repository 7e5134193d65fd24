using System;
using System.Collections.Generic;
using System.Linq;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using ElleLia.Core.Save.Logic;
using ElleLia.VF.Items.Data;
using ElleLia.VF.Items.Inventory.Logic;
using ElleLia.VF.Save.Logic;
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

    public class PickableSceneManager : LogicManager<ISceneContainer>, IPickableSceneManager, ISavable
    {
        public const string SAVE_REGISTER_ID = "pickables";

        private readonly List<PickableObjectManager> _pickables = new();

        public IReadOnlyList<PickableObjectManager> Pickables => _pickables;
        public string SaveRegisterID => SAVE_REGISTER_ID;
        public bool CanSaveObject => true;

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

        #region Save

        // Each pickable lying in the world: its item (ID, guid and a register of its own state), amount and place.
        public void Save(ISaveRegisterController p_register)
        {
            ItemsUtils.SaveItems(p_register, 0, _pickables.Select(x => x.Item).ToArray());
            p_register.SetValue(3, _pickables.Select(x => x.Amount).ToArray());
            p_register.SetValue(4, _pickables.Select(x => x.Container.GameObject.transform.position).ToArray());
            p_register.SetValue(5, _pickables.Select(x => x.Container.GameObject.transform.rotation).ToArray());
        }

        // Each is created again from its item, in its scheme's model (or an empty object), whatever first made it.
        public void Load(ILoadRegisterController p_register)
        {
            var items = ItemsUtils.LoadItems(p_register, 0, Container);
            var amounts = p_register.GetValue<int[]>(3);
            var positions = p_register.GetValue<Vector3[]>(4);
            var rotations = p_register.GetValue<Quaternion[]>(5);
            for (int i = 0; i < items.Length; i++)
            {
                if (items[i] == null)
                {
                    continue;
                }

                var prefab = (items[i].Data as IPrefabItemData)?.GetPrefab(Gender.Unknown, false);
                var container = new ObjectContainer(Container, prefab != null ? Object.Instantiate(prefab) : new GameObject(items[i].Name));
                container.GameObject.transform.SetPositionAndRotation(positions[i], rotations[i]);
                Track(new PickableObjectManager(container, items[i], amounts[i]) { ForceDestroyAfterPickup = true });
            }
        }

        #endregion
    }

    public class PickableObjectManager : LogicManager<IObjectContainer>, IPickableObjectManager
    {
        public event Action<IPickableObjectManager, ItemStack> OnPicked;

        private readonly Item _item;
        private int _amount;

        public bool ForceDestroyAfterPickup { get; set; }
        public bool IsPicked { get; private set; }
        public Item Item => _item;
        public int Amount => _amount;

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
