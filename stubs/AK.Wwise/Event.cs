// Stand-in for the Wwise Unity integration's AK.Wwise.Event and Switch (the sound engine is not rebuilt): nothing is heard; Post answers a playing ID.
using System;
using UnityEngine;

namespace AK.Wwise
{
    [Serializable]
    public class Event
    {
        private static uint _lastPlayingId;

        // Returns a new non-zero playing ID, as a successful post does in Wwise.
        public uint Post(GameObject p_gameObject) => ++_lastPlayingId;
    }

    [Serializable]
    public class Switch
    {
    }
}

namespace AK.Wwise.Unity.API.WwiseTypes
{
    // The asset type behind Wwise references; the module only imports its namespace.
    public class WwiseObjectReference : ScriptableObject
    {
    }
}
