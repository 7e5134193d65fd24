// Stand-in for UnityEngine's AnimationClip (the engine is not rebuilt): an asset with its frame rate.
namespace UnityEngine
{
    public sealed class AnimationClip : Object
    {
        /// <summary>
        /// Always 60 here; in Unity each clip has its own settable rate.
        /// </summary>
        public float frameRate { get; } = 60f;
    }
}
