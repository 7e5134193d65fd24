using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;

namespace ElleLia.VF.Movement.Logic
{
    public interface IMovementPlayerManager : ILogicManager<IObjectContainer>
    {
        void ToggleFreeze(bool p_isFrozen);
        void DisableCrouch();
    }

    public class MovementPlayerManager : LogicManager<IObjectContainer>, IMovementPlayerManager
    {
        public bool IsFrozen { get; private set; }
        public bool IsCrouching { get; set; }

        public MovementPlayerManager(IObjectContainer p_container) : base(p_container)
        {
        }

        public void ToggleFreeze(bool p_isFrozen)
        {
            IsFrozen = p_isFrozen;
        }

        public void DisableCrouch()
        {
            IsCrouching = false;
        }
    }
}
