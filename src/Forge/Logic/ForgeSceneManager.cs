/*
 * Keeps a list of bars that still carry heat and advances them on each TickElement call, dropping
 * a bar once its own Tick returns true.
 */
using System.Collections.Generic;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using ElleLia.VF.Production.Data;

namespace ElleLia.VF.Production.Forge.Logic
{
    public class ForgeSceneManager : LogicManager<ISceneContainer>, IForgeSceneManager
    {
        private readonly List<BarItem> _heatedBars = new List<BarItem>();

        public ForgeSceneManager(ISceneContainer p_container) : base(p_container)
        {
        }

        public void AddBar(BarItem p_barItem)
        {
            // Bars without heat are never tracked, and a bar already in the list is not added
            // twice.
            if (p_barItem.Heat <= 0)
                return;

            if(!_heatedBars.Contains(p_barItem))
            {
                // A waiting bar has its cooling reset before it starts being ticked.
                if (p_barItem.Status == BarItem.TimerStatus.Wait)
                    p_barItem.ResetCooling();
                _heatedBars.Add(p_barItem);
            }
        }

        public void RemoveBar(BarItem p_barItem)
        {
            // Cooling is reset even when the bar was not in the list.
            p_barItem.ResetCooling();
            _heatedBars.Remove(p_barItem);
        }

        public void TickElement()
        {
            if (_heatedBars.Count <= 0)
                return;

            // Finished bars are collected and removed after the loop, so removal does not shift
            // indexes during iteration.
            List<BarItem> barsToRemove = new List<BarItem>(1);
            for (int c_i = 0; c_i < _heatedBars.Count; c_i++)
            {
                if(_heatedBars[c_i].Tick())
                {
                    barsToRemove.Add(_heatedBars[c_i]);
                }
            }

            foreach (BarItem barItem in barsToRemove)
            {
                RemoveBar(barItem);
            }
        }
    }
}
