// Stand-in for UnityEngine's MonoBehaviour (the engine is not rebuilt): Awake on activation, Start/Update driven by PlayerLoopHost.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal static readonly List<MonoBehaviour> Live = new List<MonoBehaviour>();

        private bool _awoken;
        private bool _started;

        internal override void RunAwake()
        {
            if (_awoken)
            {
                return;
            }
            _awoken = true;
            Live.Add(this);
            Invoke("Awake");
        }

        internal override void ResetLifecycle()
        {
            _awoken = false;
            _started = false;
        }

        internal override void MarkDestroyed()
        {
            base.MarkDestroyed();
            Live.Remove(this);
        }

        internal void RunFrame()
        {
            if (!_started)
            {
                _started = true;
                Invoke("Start");
                if (!isActiveAndEnabled)
                {
                    return;
                }
            }
            Invoke("Update");
        }

        // Calls a parameterless message method (any visibility, declared here or in a base class) if there is one.
        private void Invoke(string p_method)
        {
            for (Type type = GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
            {
                MethodInfo method = type.GetMethod(p_method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, Type.EmptyTypes);
                if (method != null)
                {
                    ((Action)method.CreateDelegate(typeof(Action), this))();
                    return;
                }
            }
        }
    }

    // The host's hook (not Unity API): advances Time and runs Start once / Update each frame on active MonoBehaviours.
    public static class PlayerLoopHost
    {
        public static void Tick(float p_deltaTime)
        {
            Time.Advance(p_deltaTime);
            foreach (MonoBehaviour behaviour in MonoBehaviour.Live.ToArray())
            {
                if (behaviour && behaviour.isActiveAndEnabled)
                {
                    behaviour.RunFrame();
                }
            }
        }
    }
}
