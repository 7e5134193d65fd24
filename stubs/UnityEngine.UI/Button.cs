// Stand-in for Unity UI's Button (the engine is not rebuilt): onClick, and Click() as the host's hook for a pointer click.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        private ButtonClickedEvent _onClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick => _onClick;

        // An instantiated button gets its own event: Unity does not copy listeners added at runtime.
        internal override void ResetLifecycle()
        {
            base.ResetLifecycle();
            _onClick = new ButtonClickedEvent();
        }

        // The host's hook (not Unity API): in Unity a click reaches Button.Press through the EventSystem;
        // like Press, it invokes onClick only when the button is active, enabled and interactable. As the
        // EventSystem does, an exception thrown by a handler is logged and the game goes on.
        public void Click()
        {
            if (!isActiveAndEnabled || !IsInteractable())
            {
                return;
            }
            try
            {
                _onClick.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}
