/*
 * Describes animation assets (a clip, its length in frames, and events keyed to frames) and plays
 * one of them at a time per object in game time. Play resets the clock and the event cursor. Each
 * TickElement adds Time.deltaTime, publishes through AnimatorEvents the names of all events whose
 * time has come, in array order, and then ends the animation once its Duration is reached. A
 * project-level manager holds the default action event definition.
 */
using System;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using ElleLia.Core.Animator.Data;
using UnityEngine;

namespace ElleLia.Core.Animator.Data
{
    /// <summary>A named animation event (e.g. the default "action" event of a work animation).</summary>
    public class AnimationEventDefinitionSO : ScriptableObject
    {
    }

    [Serializable]
    public class AnimationEventKey
    {
        /// <summary>
        /// Frame is counted at the clip's frame rate, so the event fires once Frame / frameRate
        /// seconds have elapsed since Play.
        /// </summary>
        [SerializeField] private int _frame;
        [SerializeField] private AnimationEventDefinitionSO _event;

        public int Frame => _frame;
        public AnimationEventDefinitionSO Event => _event;
    }

    /// <summary>An animation: its clip, its length in frames and the events it raises on the way.</summary>
    public class AnimationDataSO : DatabaseElementSO
    {
        [SerializeField] private AnimationClip _animation;
        [SerializeField] private int _animationFrames;
        [SerializeField] private AnimationEventKey[] _events = new AnimationEventKey[0];

        public AnimationClip Animation => _animation;
        public int AnimationFrames => _animationFrames;
        public AnimationEventKey[] Events => _events;
        /// <summary>
        /// Example: 30 frames at 60 fps gives 0.5 s. Without a clip it is 0, so such an animation
        /// ends on its first tick.
        /// </summary>
        public float Duration => _animation == null ? 0f : _animationFrames / _animation.frameRate;

        /// <summary>
        /// This name is the argument of OnAnimationEnded.
        /// </summary>
        public override string ElementName => _animation != null ? _animation.name : base.ElementName;
    }

    public class AnimationSetSO : ScriptableObject
    {
    }
}

namespace ElleLia.Core.Animator.Logic
{
    public class AnimatorEvents
    {
        public event Action<string> OnAnimationEvent;

        internal void PublishAnimationEvent(string p_eventName) => OnAnimationEvent?.Invoke(p_eventName);
    }

    public interface IAnimatorObjectManager : ILogicManager<IObjectContainer>
    {
        AnimatorEvents Events { get; }

        event Action<string> OnAnimationEnded;

        void Play(AnimationDataSO p_animation);
        void EnterSet(AnimationSetSO p_set);
    }

    /// <summary>Plays animations in game time: raises their events at their frames, then OnAnimationEnded with the animation's name.</summary>
    public class AnimatorObjectManager : LogicManager<IObjectContainer>, IAnimatorObjectManager, ITickElement
    {
        /// <summary>
        /// Seconds since the last Play.
        /// </summary>
        private float _elapsed;
        /// <summary>
        /// Index in Events of the first event not yet published.
        /// </summary>
        private int _nextEvent;

        public AnimatorEvents Events { get; } = new();
        public AnimationDataSO CurrentAnimation { get; private set; }

        public event Action<string> OnAnimationEnded;

        public AnimatorObjectManager(IObjectContainer p_container) : base(p_container)
        {
        }

        /// <summary>
        /// Replaces any current animation without raising OnAnimationEnded for it.
        /// </summary>
        public void Play(AnimationDataSO p_animation)
        {
            CurrentAnimation = p_animation;
            _elapsed = 0f;
            _nextEvent = 0;
        }

        // A set only changes the character's poses, which are not shown here.
        public void EnterSet(AnimationSetSO p_set)
        {
        }

        public void TickElement()
        {
            var animation = CurrentAnimation;
            if (animation == null)
            {
                return;
            }

            _elapsed += UnityEngine.Time.deltaTime;
            // Without a clip, frames are read as seconds.
            float frameRate = animation.Animation != null ? animation.Animation.frameRate : 1f;
            // The cursor stops at the first event that has not been reached, so events must be
            // sorted by frame. Example: frames 6 and 12 at 30 fps fire at 0.2 s and 0.4 s; a long
            // tick that crosses both publishes both.
            while (_nextEvent < animation.Events.Length && animation.Events[_nextEvent].Frame / frameRate <= _elapsed)
            {
                var key = animation.Events[_nextEvent++];
                // An event without a definition is published as an empty name.
                Events.PublishAnimationEvent(key.Event != null ? key.Event.name : string.Empty);
                // A handler may have switched to another animation; the old one then stops here,
                // and its end is never reported.
                if (CurrentAnimation != animation)
                {
                    return;
                }
            }

            // The end check runs after the events, so an event on the last frame is published
            // before the end.
            if (_elapsed >= animation.Duration)
            {
                // Cleared before invoking, so a handler can Play the next animation without it
                // being cleared.
                CurrentAnimation = null;
                OnAnimationEnded?.Invoke(animation.ElementName);
            }
        }
    }

    public interface IAnimationProjectManager : ILogicManager<IProjectContainer>
    {
        AnimationEventDefinitionSO DefaultActionEvent { get; }
    }

    public class AnimationProjectManager : LogicManager<IProjectContainer>, IAnimationProjectManager
    {
        public AnimationEventDefinitionSO DefaultActionEvent { get; }

        public AnimationProjectManager(IProjectContainer p_container, AnimationEventDefinitionSO p_defaultActionEvent) : base(p_container)
        {
            DefaultActionEvent = p_defaultActionEvent;
        }
    }
}
