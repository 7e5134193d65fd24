using System;
using System.Collections.Generic;
using System.Linq;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using ElleLia.Core.Input.Logic;
using ElleLia.VF.Interaction.Data;
using UnityEngine;
using UnityEngine.InputSystem;

namespace ElleLia.VF.Interaction.Logic
{
    /// <summary>
    /// One interaction of an instigator with an interactable. Start raises OnStartInteraction; unless a handler
    /// delays it (IsDelayed), it finishes at once, else when FinishInteraction is called.
    /// </summary>
    public class Interaction
    {
        public IInteractionObjectManager Instigator { get; }
        public IInteractableObjectManager Interactable { get; }
        public bool IsDelayed { get; set; }
        public bool IsFinished { get; private set; }

        public event Action OnStartInteraction;
        public event Action<Interaction> OnFinishInteraction;

        public Interaction(IInteractionObjectManager p_instigator, IInteractableObjectManager p_interactable)
        {
            Instigator = p_instigator;
            Interactable = p_interactable;
        }

        public void Start()
        {
            OnStartInteraction?.Invoke();
            if (!IsDelayed)
            {
                FinishInteraction();
            }
        }

        public void FinishInteraction()
        {
            if (IsFinished)
            {
                return;
            }

            IsFinished = true;
            OnFinishInteraction?.Invoke(this);
        }
    }

    /// <summary>Something a player or an AI can interact with.</summary>
    public interface IInteractableObjectManager
    {
        string InteractableName { get; }
        bool CanBeSelected { get; }
        Transform DetectableTransform { get; }
        InteractionDefinitionSO InteractionDefinition { get; }

        /// <summary>Raised when what the interaction UI shows about it changed.</summary>
        event Action OnInteractableUpdate;

        bool TryCreateInteraction(IInteractionObjectManager p_instigator, RaycastHit p_hitData, out Interaction p_interaction);

        /// <summary>Called after TryCreateInteraction succeeded, before the interaction starts: hook its events here.</summary>
        void AssignToInteraction();
    }

    /// <summary>Something (player or AI) that interacts.</summary>
    public interface IInteractionObjectManager : ILogicManager<IObjectContainer>
    {
    }

    public interface IInteractionPlayerManager : IInteractionObjectManager
    {
        /// <summary>Index (into the definition's Inputs) of the command used for the current interaction.</summary>
        int CommandIndex { get; }
        /// <summary>The command's input is held (not just pressed).</summary>
        bool IsHolding { get; }
        IInteractableObjectManager SelectedInteractable { get; }

        /// <summary>Every handler must return true for the player to interact.</summary>
        event Func<bool> CanInteract;
    }

    public interface IInteractionSceneManager : ILogicManager<ISceneContainer>
    {
        InteractionSceneConfigSO Config { get; }

        InputController GetInputController(InputAction p_input);
        string GetInputBindingString(InputAction p_input);
    }

    /// <summary>An interacting object: it starts interactions with interactables and waits for them to finish.</summary>
    public class InteractionObjectManager : LogicManager<IObjectContainer>, IInteractionObjectManager
    {
        public Interaction CurrentInteraction { get; private set; }
        public bool IsInteracting => CurrentInteraction != null && !CurrentInteraction.IsFinished;

        public InteractionObjectManager(IObjectContainer p_container) : base(p_container)
        {
        }

        /// <summary>Starts an interaction with p_interactable; false when busy or refused.</summary>
        public bool Interact(IInteractableObjectManager p_interactable)
        {
            if (p_interactable == null || IsInteracting || !CanStart(p_interactable))
            {
                return false;
            }

            // No raycast hit: the host selects the interactable.
            if (!p_interactable.TryCreateInteraction(this, default, out Interaction interaction))
            {
                return false;
            }

            p_interactable.AssignToInteraction();
            CurrentInteraction = interaction;
            interaction.Start();
            return true;
        }

        protected virtual bool CanStart(IInteractableObjectManager p_interactable) => true;
    }

    /// <summary>The player: the host selects what the player looks at and presses a command on it.</summary>
    public class InteractionPlayerManager : InteractionObjectManager, IInteractionPlayerManager
    {
        public int CommandIndex { get; private set; }
        public bool IsHolding { get; private set; }
        public IInteractableObjectManager SelectedInteractable { get; private set; }

        public event Func<bool> CanInteract;

        public InteractionPlayerManager(IObjectContainer p_container) : base(p_container)
        {
        }

        /// <summary>Selects what the player looks at (null: nothing); refused when it cannot be selected.</summary>
        public bool Select(IInteractableObjectManager p_interactable)
        {
            if (p_interactable != null && !p_interactable.CanBeSelected)
            {
                return false;
            }

            SelectedInteractable = p_interactable;
            return true;
        }

        /// <summary>Uses command p_commandIndex (input held or not) on the selected interactable.</summary>
        public bool Interact(int p_commandIndex = 0, bool p_isHolding = false)
        {
            CommandIndex = p_commandIndex;
            IsHolding = p_isHolding;
            return Interact(SelectedInteractable);
        }

        protected override bool CanStart(IInteractableObjectManager p_interactable)
        {
            // Only what is selected, and only if every CanInteract handler agrees.
            return p_interactable == SelectedInteractable
                && (CanInteract == null || CanInteract.GetInvocationList().Cast<Func<bool>>().All(x => x()));
        }
    }

    public class InteractionSceneManager : LogicManager<ISceneContainer>, IInteractionSceneManager
    {
        private readonly List<InputController> _inputControllers = new List<InputController>();

        public InteractionSceneConfigSO Config { get; }

        public InteractionSceneManager(ISceneContainer p_container, InteractionSceneConfigSO p_config) : base(p_container)
        {
            Config = p_config;
        }

        /// <summary>Makes an input controller available to the interaction UI.</summary>
        public void AddInputController(InputController p_controller)
        {
            if (!_inputControllers.Contains(p_controller))
            {
                _inputControllers.Add(p_controller);
            }
        }

        public InputController GetInputController(InputAction p_input) => _inputControllers.FirstOrDefault(x => x.Action == p_input);

        public string GetInputBindingString(InputAction p_input)
        {
            return p_input?.GetBindingDisplayString(InputBinding.DisplayStringOptions.DontIncludeInteractions) ?? string.Empty;
        }
    }
}
