/*
 * Wraps input actions in controllers that raise events when Perform is called and an enable
 * predicate allows it. There is a plain form, a hold form that accumulates progress, and a form
 * that carries a value. The scene manager builds one UI layout whose controllers share a predicate
 * reading IsUiInputEnabled, so UI inputs fire only while some EnableUiInput subscriber returns
 * true. Nothing in this code binds the actions to devices; Perform is called from outside.
 */
using System;
using System.Linq;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using UnityEngine.InputSystem;

namespace ElleLia.Core.Input.Logic
{
    /// <summary>One input action; Perform raises OnPerformed while the controller is enabled.</summary>
    public class InputController
    {
        /// <summary>
        /// Null means the controller is always enabled.
        /// </summary>
        private readonly Func<bool> _isEnabled;

        public InputAction Action { get; }

        public event Action OnPerformed;

        public InputController(InputAction p_action, Func<bool> p_isEnabled = null)
        {
            Action = p_action;
            _isEnabled = p_isEnabled;
        }

        public void Perform()
        {
            if (_isEnabled == null || _isEnabled())
            {
                OnPerformed?.Invoke();
            }
        }
    }

    /// <summary>An input that performs once it was held for HoldSeconds.</summary>
    public class HoldInputController : InputController
    {
        private readonly float _holdSeconds;

        public float CurrentHoldProgress { get; private set; }

        public event Action<float> OnHoldProgress;

        /// <summary>
        /// No predicate is passed, so a hold controller performs whenever its hold completes.
        /// </summary>
        public HoldInputController(InputAction p_action, float p_holdSeconds) : base(p_action)
        {
            _holdSeconds = p_holdSeconds;
        }

        public void Hold(float p_deltaSeconds)
        {
            // Progress is the held fraction, capped at 1. Example with 0.5 s: deltas of 0.2 give
            // 0.4, 0.8, then 1. A hold time of 0 or less completes on the first call.
            CurrentHoldProgress = _holdSeconds <= 0f ? 1f : Math.Min(1f, CurrentHoldProgress + p_deltaSeconds / _holdSeconds);
            OnHoldProgress?.Invoke(CurrentHoldProgress);
            if (CurrentHoldProgress >= 1f)
            {
                Perform();
                // Reset after performing, so holding on starts a new hold and listeners see 0.
                Release();
            }
        }

        public void Release()
        {
            CurrentHoldProgress = 0f;
            OnHoldProgress?.Invoke(CurrentHoldProgress);
        }
    }

    /// <summary>An input that performs with a value (e.g. the mouse scroll).</summary>
    public class ValueInputController<T>
    {
        private readonly Func<bool> _isEnabled;

        public event Action<T> OnPerformed;

        public ValueInputController(Func<bool> p_isEnabled = null)
        {
            _isEnabled = p_isEnabled;
        }

        public void Perform(T p_value)
        {
            if (_isEnabled == null || _isEnabled())
            {
                OnPerformed?.Invoke(p_value);
            }
        }
    }

    public class UiInputLayout
    {
        public InputController ClosePanel { get; }
        public InputController MouseLeftClick { get; }
        public InputController ProductionCraft { get; }
        public ValueInputController<float> MouseScroll { get; }

        public UiInputLayout(Func<bool> p_isEnabled)
        {
            ClosePanel = new InputController(new InputAction("ClosePanel"), p_isEnabled);
            MouseLeftClick = new InputController(new InputAction("MouseLeftClick"), p_isEnabled);
            ProductionCraft = new InputController(new InputAction("ProductionCraft"), p_isEnabled);
            MouseScroll = new ValueInputController<float>(p_isEnabled);
        }
    }

    public interface IInputSceneManager : ILogicManager<ISceneContainer>
    {
        UiInputLayout UiInputLayout { get; }

        /// <summary>UI input is enabled while any subscriber returns true (e.g. an open panel).</summary>
        event Func<bool> EnableUiInput;
    }

    public class InputSceneManager : LogicManager<ISceneContainer>, IInputSceneManager
    {
        public UiInputLayout UiInputLayout { get; }
        /// <summary>
        /// Every subscriber is asked, because invoking the multicast Func directly would return
        /// only the last result. Any true enables the UI input; with no subscribers it is false.
        /// </summary>
        public bool IsUiInputEnabled => EnableUiInput != null && EnableUiInput.GetInvocationList().Cast<Func<bool>>().Any(x => x());

        public event Func<bool> EnableUiInput;

        public InputSceneManager(ISceneContainer p_container) : base(p_container)
        {
            // The lambda reads the property on each Perform, so enabling changes take effect
            // without rebuilding the layout.
            UiInputLayout = new UiInputLayout(() => IsUiInputEnabled);
        }
    }
}
