using System;
using ElleLia.Core.Architecture.Data;

namespace ElleLia.VF.Settlement.Data
{
    /// <summary>Scene data of a stage, set on its installer. Stations extend it with their own references.</summary>
    [Serializable]
    public class WorkStationStageData
    {
    }

    /// <summary>What an OnStarting check gets: the container of the user who wants to start the stage.</summary>
    public readonly struct WorkStationStartingParameters
    {
        public IObjectContainer Instigator { get; }

        public WorkStationStartingParameters(IObjectContainer p_instigator)
        {
            Instigator = p_instigator;
        }
    }

    [Flags]
    public enum WorkStationStageFlags
    {
        Done = 1 << 0,
    }
}
