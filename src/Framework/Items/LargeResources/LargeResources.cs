using System.Collections.Generic;
using System.Linq;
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

    public class LargeResourceObjectManager : LogicManager<IObjectContainer>, ILargeResourceObjectManager
    {
        private readonly List<ILargeResourceInteractableManager> _carried = new();
        private readonly Transform _carryPoint;
        private readonly int _maxCarried;
        private readonly float _stackHeight;

        public LargeResourceTypeSO CurrentType => _carried.Count > 0 ? _carried[0].Type : null;
        public bool IsCarrying => _carried.Count > 0;

        /// <param name="p_carryPoint">where carried resources are held, each p_stackHeight above the previous one</param>
        public LargeResourceObjectManager(IObjectContainer p_container, Transform p_carryPoint, int p_maxCarried = 1, float p_stackHeight = 0.3f)
            : base(p_container)
        {
            _carryPoint = p_carryPoint;
            _maxCarried = p_maxCarried;
            _stackHeight = p_stackHeight;
        }

        public ILargeResourceInteractableManager GetResource() => _carried.LastOrDefault();

        public bool TakeResource(ILargeResourceInteractableManager p_resource)
        {
            if (p_resource == null || _carried.Contains(p_resource) || _carried.Count >= _maxCarried
                || (IsCarrying && CurrentType != p_resource.Type))
            {
                return false;
            }

            var transform = p_resource.Container.GameObject.transform;
            transform.SetParent(_carryPoint, false);
            transform.SetLocalPositionAndRotation(Vector3.up * (_stackHeight * _carried.Count), Quaternion.identity);
            _carried.Add(p_resource);
            return true;
        }

        public void DropResource(ILargeResourceInteractableManager p_resource)
        {
            if (p_resource != null && _carried.Remove(p_resource) && p_resource.Container.GameObject != null)
            {
                p_resource.Container.GameObject.transform.SetParent(null, true);
            }
        }

        public void DropAllResources()
        {
            foreach (var resource in _carried.ToArray())
            {
                DropResource(resource);
            }
        }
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
