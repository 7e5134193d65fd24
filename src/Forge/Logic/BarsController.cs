/*
 * Manages a fixed set of bar slots, each an IForgeStageBarManager taken from a scene object's
 * installer container, and counts how many are occupied. Bars come in through Add and leave
 * through Remove or through a slot's own OnPicked event. Tick heats the occupied slots once for
 * each unit of accumulated p_deltaTime, and GetBestBarManager returns the hottest bar.
 * RefreshAfterLoad rebuilds the count after the slot contents are restored.
 */
namespace ElleLia.VF.Production.Forge.Logic
{
    using VF.Production.Data;
    using Items.Data;
    using Core.Architecture.Data;
    using System;
    using Core.Architecture.Logic;
    using UnityEngine;

    internal class BarsController
    {
        /// <summary>
        /// Raised once per bar, on the step where its IsHeated flag turns true.
        /// </summary>
        public event Action<IForgeStageBarManager> OnBarHeated;

        private readonly IForgeStageBarManager[] _bars;
        /// <summary>
        /// Starts at zero, so the first Tick heats at once.
        /// </summary>
        private float _tickTimer;
        private int _barCount;

        public bool IsFull => _barCount >= _bars.Length;
        public bool IsEmpty => _barCount <= 0;

        public BarsController(GameObject[] p_objects)
        {
            _bars = new IForgeStageBarManager[p_objects.Length];
            for (int i = 0; i < p_objects.Length; i++)
            {
                ObjectInstaller installer = p_objects[i].GetComponent<ObjectInstaller>();
                _bars[i] = installer.ObjectContainer.GetElement<IForgeStageBarManager>();
                // A bar picked straight from its slot is returned and the slot is freed, with no
                // Remove call needed.
                _bars[i].OnPicked += BarPickedHandler;
            }
        }

        public void Add(BarItem p_barItem, float p_heatTime)
        {
            // Takes the first empty slot. When no slot is empty there is nothing to insert into,
            // so check IsFull first.
            GetFirstFreeBarManager().Insert(p_barItem, p_heatTime);
            _barCount++;
        }

        public void Remove(BarItem p_barItem)
        {
            // Matched by reference; a bar that is in no slot is ignored.
            IForgeStageBarManager barManager = GetBarManager(p_barItem);
            if (barManager == null)
            {
                return;
            }
            Remove(barManager);
        }

        private void Remove(IForgeStageBarManager p_barManager)
        {
            p_barManager.Clear();
            _barCount--;
        }

        public void Tick(float p_deltaTime, float p_efficiency)
        {
            // After a step the timer is 1, so with 0.25 s frames the next step comes four calls
            // later.
            _tickTimer -= p_deltaTime;
            if (_tickTimer > 0)
            {
                return;
            }

            foreach (IForgeStageBarManager barManager in _bars)
            {
                if (!barManager.IsEmpty)
                {
                    // Compared before and after the step, so a bar that is already heated does not
                    // raise OnBarHeated again.
                    bool oldHeatedFlag = barManager.Bar.IsHeated;
                    barManager.Tick(p_efficiency);
                    if (!oldHeatedFlag && barManager.Bar.IsHeated)
                    {
                        OnBarHeated?.Invoke(barManager);
                    }
                }
            }

            _tickTimer = 1;
        }

        public IForgeStageBarManager GetBestBarManager()
        {
            int bestIndex = -1;
            // A bar at 100 heat or more wins at once. Otherwise the hottest wins, and later slots
            // take ties: heats 40, 70, 70 pick the third. If all slots are empty, the result is
            // null.
            float bestHeat = 0;

            for (int i = 0; i < _bars.Length; i++)
            {
                IForgeStageBarManager barManager = _bars[i];
                if (!barManager.IsEmpty)
                {
                    if (barManager.Bar.Heat >= 100)
                    {
                        bestIndex = i;
                        break;
                    }
                    else if (barManager.Bar.Heat >= bestHeat)
                    {
                        bestIndex = i;
                        bestHeat = barManager.Bar.Heat;
                    }
                }
            }

            if (bestIndex > -1)
            {
                return _bars[bestIndex];
            }

            return null;
        }

        public void RefreshAfterLoad()
        {
            _barCount = 0;

            // Counts the non-empty slots so the counter matches the restored slot contents.
            for (int i = 0; i < _bars.Length; i++)
            {
                if (!_bars[i].IsEmpty)
                {
                    _barCount++;
                }
            }
        }

        private void BarPickedHandler(IForgeStageBarManager p_barManager)
        {
            p_barManager.ReturnBarToInstigator();
            Remove(p_barManager);
        }

        private IForgeStageBarManager GetBarManager(BarItem p_barItem)
        {
            for (int i = 0; i < _bars.Length; i++)
            {
                if (_bars[i].Bar == p_barItem)
                {
                    return _bars[i];
                }
            }
            return null;
        }

        private IForgeStageBarManager GetFirstFreeBarManager()
        {
            foreach (IForgeStageBarManager barManager in _bars)
            {
                if (barManager.IsEmpty)
                {
                    return barManager;
                }
            }
            return null;
        }
    }
}
