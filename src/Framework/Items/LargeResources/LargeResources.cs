using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using ElleLia.VF.LargeResources.Data;
using UnityEngine;

namespace ElleLia.VF.LargeResources.Data
{
    /// <summary>A kind of resource carried in the arms (a log, a beam...).</summary>
    [CreateAssetMenu(menuName = "Definitions/Large Resources/Large Resource Type")]
    public class LargeResourceTypeSO : DatabaseElementSO
    {
        [SerializeField] private string _name;
        [SerializeField] private Sprite _icon;

        public string Name => _name;
        public Sprite Icon => _icon;
    }

    /// <summary>The large-resource types, found by ID when a save is loaded.</summary>
    [CreateAssetMenu(menuName = "Databases/Large Resources/Large Resource Types Database")]
    public class LargeResourceTypesDatabaseSO : DatabaseSO<LargeResourceTypeSO>
    {
    }
}

namespace ElleLia.VF.LargeResources.Logic
{
    /// <summary>One large resource object in the world.</summary>
    public interface ILargeResourceInteractableManager
    {
        IObjectContainer Container { get; }
        LargeResourceTypeSO Type { get; }
    }

    /// <summary>What a character carries: large resources of one type, the last taken on top.</summary>
    public interface ILargeResourceObjectManager
    {
        LargeResourceTypeSO CurrentType { get; }
        bool IsCarrying { get; }

        /// <summary>The top resource, or null.</summary>
        ILargeResourceInteractableManager GetResource();

        /// <summary>False if the resource is of another type than the carried ones, or the arms are full.</summary>
        bool TakeResource(ILargeResourceInteractableManager p_resource);

        /// <summary>Lets the resource go where it is (it stays in the world).</summary>
        void DropResource(ILargeResourceInteractableManager p_resource);
        void DropAllResources();
    }

    public class LargeResourceInteractableManager : LogicManager<IObjectContainer>, ILargeResourceInteractableManager
    {
        public LargeResourceTypeSO Type { get; }

        public LargeResourceInteractableManager(IObjectContainer p_container, LargeResourceTypeSO p_type) : base(p_container)
        {
            Type = p_type;
        }
    }

    /// <summary>The arms of a character: they hold one resource at a time.</summary>
    public class LargeResourceObjectManager : LogicManager<IObjectContainer>, ILargeResourceObjectManager
    {
        private readonly Transform _carryPoint;
        private ILargeResourceInteractableManager _carried;

        public LargeResourceTypeSO CurrentType => _carried?.Type;
        public bool IsCarrying => _carried != null;

        /// <param name="p_carryPoint">where the carried resource is held</param>
        public LargeResourceObjectManager(IObjectContainer p_container, Transform p_carryPoint) : base(p_container)
        {
            _carryPoint = p_carryPoint;
        }

        public ILargeResourceInteractableManager GetResource() => _carried;

        public bool TakeResource(ILargeResourceInteractableManager p_resource)
        {
            if (p_resource == null || IsCarrying)
            {
                return false;
            }

            var transform = p_resource.Container.GameObject.transform;
            transform.SetParent(_carryPoint, false);
            transform.SetLocalPositionAndRotation(Vector3.zero, Quaternion.identity);
            _carried = p_resource;
            return true;
        }

        public void DropResource(ILargeResourceInteractableManager p_resource)
        {
            if (p_resource == null || p_resource != _carried)
            {
                return;
            }

            _carried = null;
            if (p_resource.Container.GameObject != null)
            {
                p_resource.Container.GameObject.transform.SetParent(null, true);
            }
        }

        public void DropAllResources() => DropResource(_carried);
    }

    /// <summary>Makes a prefab a large resource of its type (for Scene.InstantiatePrefabForManager).</summary>
    public class LargeResourceInstaller : ObjectContainerInstaller
    {
        [SerializeField] private LargeResourceTypeSO _type;

        public override void Install()
        {
            new LargeResourceInteractableManager(Container, _type);
        }
    }
}
