/*
 * Holds designer-set interaction data: a definition's input actions and per-command texts, a
 * database that finds definitions by numeric ID, and a scene config naming the player's
 * interaction animation. A single command index selects both an input and its text, so the two
 * arrays are meant to line up.
 */
using ElleLia.Core.Animator.Data;
using ElleLia.Core.Architecture.Data;
using UnityEngine;
using UnityEngine.InputSystem;

namespace ElleLia.VF.Interaction.Data
{
    /// <summary>What an interaction offers: its inputs (commands) and the text shown for each.</summary>
    [CreateAssetMenu(menuName = "Definitions/Interaction/Interaction Definition", fileName = "_Interaction_Definition")]
    public class InteractionDefinitionSO : DatabaseElementSO
    {
        /// <summary>
        /// Empty by default, so a new asset has no commands.
        /// </summary>
        [SerializeField] private InputAction[] _inputs = new InputAction[0];
        [SerializeField] private string[] _interactionTexts = new string[0];

        /// <summary>One input per command; the command index of an interaction is the index here.</summary>
        public InputAction[] Inputs => _inputs;
        /// <summary>
        /// The first input, or null when none is set.
        /// </summary>
        public InputAction Input => _inputs.Length > 0 ? _inputs[0] : null;

        public string GetInteractionText(int p_commandIndex)
        {
            // Any index outside the texts, negative or past the end, gives an empty string rather
            // than throwing.
            return p_commandIndex >= 0 && p_commandIndex < _interactionTexts.Length ? _interactionTexts[p_commandIndex] : string.Empty;
        }
    }

    [CreateAssetMenu(menuName = "Databases/Interaction/Interactions Database", fileName = "Interactions_Database")]
    public class InteractionsDatabaseSO : DatabaseSO<InteractionDefinitionSO>
    {
        public InteractionDefinitionSO GetElementByID(uint p_id, bool p_logIfMissing = false)
        {
            // Wraps the raw uint in a UintID for the base lookup.
            var definition = GetElementByID(new UintID(p_id));
            if (definition == null && p_logIfMissing)
            {
                // Logs only when asked to; the ID is printed in hexadecimal.
                Debug.LogWarning($"{name}: no interaction definition with ID {p_id:X}");
            }

            return definition;
        }
    }

    [CreateAssetMenu(menuName = "Configs/Interaction/Interaction Scene Config", fileName = "Interaction_Scene_Config")]
    public class InteractionSceneConfigSO : ScriptableObject
    {
        [SerializeField] private AnimationDataSO _interactionAnimDefinition;

        /// <summary>The animation the player plays for a plain interaction (taking, putting).</summary>
        public AnimationDataSO InteractionAnimDefinition => _interactionAnimDefinition;
    }
}
