// Stand-in for Unity Localization's LocalizeStringEvent (the package is not rebuilt): raises OnUpdateString with the string's text when its reference is set.
using System;
using UnityEngine.Events;
using UnityEngine.Localization.Events;

namespace UnityEngine.Localization.Components
{
    public class LocalizeStringEvent : MonoBehaviour
    {
        private LocalizedString _stringReference = new LocalizedString();
        private UnityEventString _onUpdateString = new UnityEventString();

        public LocalizedString StringReference
        {
            get => _stringReference;
            set
            {
                _stringReference = value;
                RefreshString();
            }
        }

        public UnityEventString OnUpdateString => _onUpdateString;

        // An instantiated component gets its own event: Unity does not copy listeners added at runtime.
        internal override void ResetLifecycle()
        {
            base.ResetLifecycle();
            _onUpdateString = new UnityEventString();
        }

        // In the prefabs OnUpdateString writes the text of the TMP label beside it; that wiring is done here
        // (no serialized listeners exist) before the runtime listeners run.
        private void RefreshString()
        {
            string text = _stringReference?.GetLocalizedString();
            TMPro.TMP_Text label = GetComponent<TMPro.TMP_Text>();
            if (label != null)
            {
                label.text = text;
            }
            _onUpdateString.Invoke(text);
        }
    }
}

namespace UnityEngine.Localization.Events
{
    [Serializable]
    public class UnityEventString : UnityEvent<string>
    {
    }
}
