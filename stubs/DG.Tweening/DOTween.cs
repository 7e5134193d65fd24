// Stand-in for DOTween's core (Tween, Tweener, Sequence, DOTween.To/Sequence and the chained settings): no time passes here,
// so every tween applies its end value when it is created and counts as complete; OnComplete callbacks run at once.
using DG.Tweening.Core;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T p_newValue);
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Linear,
        OutCubic,
        InOutQuart
    }

    public abstract class Tween
    {
        internal bool IsActive = true;
    }

    public class Tweener : Tween
    {
    }

    public sealed class Sequence : Tween
    {
    }

    public static class DOTween
    {
        public static Tweener To(DOGetter<float> p_getter, DOSetter<float> p_setter, float p_endValue, float p_duration)
        {
            p_setter(p_endValue);
            return new Tweener();
        }

        public static Tweener To(DOSetter<float> p_setter, float p_startValue, float p_endValue, float p_duration)
        {
            p_setter(p_endValue);
            return new Tweener();
        }

        public static Sequence Sequence() => new Sequence();
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T p_tween, Ease p_ease) where T : Tween => p_tween;

        // The tween is already complete (or killed, in which case DOTween never calls back).
        public static T OnComplete<T>(this T p_tween, TweenCallback p_action) where T : Tween
        {
            if (p_tween.IsActive)
            {
                p_action?.Invoke();
            }
            return p_tween;
        }

        // The appended tween has already run to its end.
        public static Sequence Append(this Sequence p_sequence, Tween p_tween) => p_sequence;

        public static Sequence AppendCallback(this Sequence p_sequence, TweenCallback p_callback)
        {
            p_callback?.Invoke();
            return p_sequence;
        }
    }

    public static class TweenExtensions
    {
        public static T Play<T>(this T p_tween) where T : Tween => p_tween;

        // Complete at creation, so never playing.
        public static bool IsPlaying(this Tween p_tween) => false;

        public static void Kill(this Tween p_tween, bool p_complete = false)
        {
            p_tween.IsActive = false;
        }
    }
}
