using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;

namespace ElleLia.VF.Movement.Logic
{
    public interface IMovementPlayerManager : ILogicManager<IObjectContainer>
    {
        void ToggleFreeze(bool p_isFrozen);
        void DisableCrouch();
    }

    /// <summary>The player's movement: frozen while a station holds them (crouching is not part of this module).</summary>
    public class MovementPlayerManager : LogicManager<IObjectContainer>, IMovementPlayerManager
    {
        public bool IsFrozen { get; private set; }

        public MovementPlayerManager(IObjectContainer p_container) : base(p_container)
        {
        }

        public void ToggleFreeze(bool p_isFrozen)
        {
            IsFrozen = p_isFrozen;
        }

        public void DisableCrouch()
        {
        }
    }
}
