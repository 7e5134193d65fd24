/*
 * Defines the scene's audio interface, which takes Wwise events and switches together with the
 * GameObject they concern. SceneAudioManager registers itself in the scene container through
 * LogicManager, so callers can find it as ISceneAudioManager.
 */
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using UnityEngine;

namespace ElleLia.Core.Audio.Logic
{
    public interface ISceneAudioManager : ILogicManager<ISceneContainer>
    {
        void Post(AK.Wwise.Event p_event, GameObject p_gameObject);
        void Stop(AK.Wwise.Event p_event, GameObject p_gameObject);
        void PostAndSwitch(AK.Wwise.Event p_event, AK.Wwise.Switch p_switch, GameObject p_gameObject);
    }

    /// <summary>No sound is played here: posting and stopping do nothing.</summary>
    public class SceneAudioManager : LogicManager<ISceneContainer>, ISceneAudioManager
    {
        /// <summary>
        /// The base constructor adds this manager to the scene container; constructing it is enough
        /// to make it findable.
        /// </summary>
        public SceneAudioManager(ISceneContainer p_container) : base(p_container)
        {
        }

        public void Post(AK.Wwise.Event p_event, GameObject p_gameObject)
        {
        }

        public void Stop(AK.Wwise.Event p_event, GameObject p_gameObject)
        {
        }

        public void PostAndSwitch(AK.Wwise.Event p_event, AK.Wwise.Switch p_switch, GameObject p_gameObject)
        {
        }
    }
}
