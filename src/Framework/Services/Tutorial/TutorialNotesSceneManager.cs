using System.Collections.Generic;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using UnityEngine;

namespace ElleLia.VF.Tutorial.Notes.Logic
{
    public class TutorialNoteSO : ScriptableObject
    {
    }

    public interface ITutorialNotesSceneManager : ILogicManager<ISceneContainer>
    {
        void EnableSpecialNote(TutorialNoteSO p_note);
        void DisableSpecialNote(TutorialNoteSO p_note);
    }

    /// <summary>The special notes shown to the player, in the order they were enabled.</summary>
    public class TutorialNotesSceneManager : LogicManager<ISceneContainer>, ITutorialNotesSceneManager
    {
        private readonly List<TutorialNoteSO> _shownNotes = new List<TutorialNoteSO>();

        /// <summary>
        /// A read-only view of the live list, not a snapshot.
        /// </summary>
        public IReadOnlyList<TutorialNoteSO> ShownNotes => _shownNotes;

        public TutorialNotesSceneManager(ISceneContainer p_container) : base(p_container)
        {
        }

        public void EnableSpecialNote(TutorialNoteSO p_note)
        {
            // Enabling a note twice keeps one entry at its first position.
            if (!_shownNotes.Contains(p_note))
            {
                _shownNotes.Add(p_note);
            }
        }

        public void DisableSpecialNote(TutorialNoteSO p_note)
        {
            // Disabling a note that is not shown does nothing. Re-enabling it later puts it at the
            // end.
            _shownNotes.Remove(p_note);
        }
    }
}

namespace ElleLia.Tutorial.Notes.Logic
{
    // Named by a using of the module; nothing is used from it.
}
