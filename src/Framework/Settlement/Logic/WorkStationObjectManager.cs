/*
 * Ties a work station to its stage managers and to a scene-wide registry. A station gathers stages
 * from its own container and from the containers of its direct children. On initialization it
 * registers itself once with the scene's IWorkStationsSceneManager. That manager keeps the
 * stations in registration order, gathers stages by type across them and tracks locked items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using ElleLia.VF.Items.Data;
using ElleLia.VF.Settlement.Data;
using UnityEngine;

namespace ElleLia.VF.Settlement.Logic
{
    /// <summary>A work station: its stages are on its own object and on its child objects (each with its own container).</summary>
    public class WorkStationObjectManager : LogicManager<IObjectContainer>, IWorkStationObjectManager, IInitializeElement
    {
        private bool _isAdded;

        /// <summary>
        /// Evaluated anew on every enumeration, so it reflects the current children. The station's
        /// own stage comes first, then the children in sibling order; grandchildren are not
        /// searched.
        /// </summary>
        public IEnumerable<IWorkStationStageManager> Stages
        {
            get
            {
                var ownStage = Container.GetElement<IWorkStationStageManager>();
                if (ownStage != null)
                {
                    yield return ownStage;
                }

                Transform transform = Container.Transform;
                for (int i = 0; i < transform.childCount; i++)
                {
                    var installer = transform.GetChild(i).GetComponent<ObjectContainerInstaller>();
                    // Children without an installer, a container or a stage manager are skipped.
                    var stage = installer != null ? installer.Container?.GetElement<IWorkStationStageManager>() : null;
                    if (stage != null)
                    {
                        yield return stage;
                    }
                }
            }
        }

        public WorkStationObjectManager(IObjectContainer p_container) : base(p_container)
        {
        }

        /// <summary>
        /// Returns the first match in Stages order, or null when no stage has the type.
        /// </summary>
        public T GetStage<T>() where T : class => Stages.OfType<T>().FirstOrDefault();

        public void InitializeElement()
        {
            if (_isAdded)
            {
                return;
            }

            _isAdded = true;
            // Without a scene registry the station is never registered, and the flag set above
            // keeps later calls from retrying.
            Container.Scene.GetElement<IWorkStationsSceneManager>()?.AddStation(this);
        }
    }

    /// <summary>Put on the root object of a station whose stages are child objects.</summary>
    public class WorkStationObjectInstaller : ObjectContainerInstaller
    {
        public override void Install()
        {
            new WorkStationObjectManager(Container);
        }
    }

    /// <summary>Base of the installers of stages.</summary>
    public abstract class WorkStationStageInstaller : ObjectContainerInstaller
    {
        [SerializeField] protected WorkStationStageData _stageData = new WorkStationStageData();
    }

    public class WorkStationsSceneManager : LogicManager<ISceneContainer>, IWorkStationsSceneManager
    {
        private readonly List<IWorkStationObjectManager> _stations = new List<IWorkStationObjectManager>();
        private readonly HashSet<UintID> _lockedItems = new HashSet<UintID>();

        public event Action<IWorkStationObjectManager> OnObjectAdded;

        public WorkStationsSceneManager(ISceneContainer p_container) : base(p_container)
        {
        }

        public void AddStation(IWorkStationObjectManager p_station)
        {
            if (_stations.Contains(p_station))
            {
                return;
            }

            _stations.Add(p_station);
            // Subscribers hear of each station once, because repeated adds return before this
            // line.
            OnObjectAdded?.Invoke(p_station);
        }

        /// <summary>
        /// Copies the stages into an array, so the result does not change when stations are added
        /// later.
        /// </summary>
        public T[] GetStages<T>() => _stations.SelectMany(x => x.Stages).OfType<T>().ToArray();

        public bool IsItemLocked(ItemSchemeSO p_itemScheme) => p_itemScheme != null && IsItemLocked(p_itemScheme.ElementID);

        public bool IsItemLocked(UintID p_itemID) => _lockedItems.Contains(p_itemID);

        /// <summary>Locked items are not offered by the stations (until unlocked, e.g. by a blueprint).</summary>
        public void SetItemLocked(UintID p_itemID, bool p_isLocked)
        {
            // Backed by a set, so locking twice, or unlocking an item that is not locked, changes
            // nothing.
            if (p_isLocked)
            {
                _lockedItems.Add(p_itemID);
            }
            else
            {
                _lockedItems.Remove(p_itemID);
            }
        }
    }
}
