/*
 * Runs IEnumerator routines on the project manager's own tick instead of through Unity. Each
 * routine is tagged with an owner object, so StopAllCoroutines can remove all of that owner's
 * routines at once.
 */
using System.Collections;
using System.Collections.Generic;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;

namespace ElleLia.Core.Management.Logic
{
    public interface ICoroutinesProjectManager : ILogicManager<IProjectContainer>
    {
        void StartCoroutine(IEnumerator p_routine, object p_owner);
        void StopAllCoroutines(object p_owner);
    }

    /// <summary>Steps each coroutine once per tick: whatever it yields, it resumes on the next tick.</summary>
    public class CoroutinesProjectManager : LogicManager<IProjectContainer>, ICoroutinesProjectManager, ITickElement
    {
        /// <summary>
        /// Routines in start order, paired with their owners; each tick steps them in this order.
        /// </summary>
        private readonly List<(IEnumerator Routine, object Owner)> _routines = new();

        public CoroutinesProjectManager(IProjectContainer p_container) : base(p_container)
        {
        }

        public void StartCoroutine(IEnumerator p_routine, object p_owner)
        {
            // Runs to its first yield at once, as Unity does.
            if (p_routine.MoveNext())
            {
                _routines.Add((p_routine, p_owner));
            }
        }

        public void StopAllCoroutines(object p_owner)
        {
            // Owners are compared by reference, since both sides are typed object.
            _routines.RemoveAll(x => x.Owner == p_owner);
        }

        public void TickElement()
        {
            // The snapshot keeps routines started or stopped during stepping from disturbing the
            // loop. A routine started this tick has already run to its first yield and waits for
            // the next tick.
            foreach (var routine in _routines.ToArray())
            {
                // Skips a routine that an earlier routine stopped during this tick.
                if (!_routines.Contains(routine))
                {
                    continue;
                }

                if (!routine.Routine.MoveNext())
                {
                    _routines.Remove(routine);
                }
            }
        }
    }
}
