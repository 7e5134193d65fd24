/*
 * Holds the scene's time mode, Normal or Paused and starting as Normal. When SetTimeMode changes
 * the mode, it tells listeners through OnChangeTimeMode.
 */
using System;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using ElleLia.Core.Time.Data;

namespace ElleLia.Core.Time.Data
{
    public enum TimeMode
    {
        Normal,
        Paused
    }
}

namespace ElleLia.Core.Time.Logic
{
    public interface ITimeSceneManager : ILogicManager<ISceneContainer>
    {
        TimeMode Mode { get; }

        event Action<TimeMode> OnChangeTimeMode;
    }

    public class TimeSceneManager : LogicManager<ISceneContainer>, ITimeSceneManager
    {
        public TimeMode Mode { get; private set; } = TimeMode.Normal;

        public event Action<TimeMode> OnChangeTimeMode;

        public TimeSceneManager(ISceneContainer p_container) : base(p_container)
        {
        }

        public void SetTimeMode(TimeMode p_mode)
        {
            // Setting the current mode again does nothing and raises no event.
            if (Mode == p_mode)
            {
                return;
            }

            Mode = p_mode;
            OnChangeTimeMode?.Invoke(p_mode);
        }
    }
}
