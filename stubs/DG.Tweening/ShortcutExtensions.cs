// Stand-in for DOTween's shortcut extensions (DOFade, DOMove, DOFillAmount...): each sets its end value at once (see DOTween.cs).
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        /// <summary>
        /// p_duration is ignored by every method here; DOTween would reach the same end value only
        /// after that many seconds.
        /// </summary>
        public static Tweener DOFade(this CanvasGroup p_target, float p_endValue, float p_duration)
        {
            p_target.alpha = p_endValue;
            return new Tweener();
        }

        public static Tweener DOFillAmount(this Image p_target, float p_endValue, float p_duration)
        {
            p_target.fillAmount = p_endValue;
            return new Tweener();
        }

        public static Tweener DOIntensity(this Light p_target, float p_endValue, float p_duration)
        {
            p_target.intensity = p_endValue;
            return new Tweener();
        }

        public static Tweener DOMove(this Transform p_target, Vector3 p_endValue, float p_duration)
        {
            p_target.position = p_endValue;
            return new Tweener();
        }

        public static Tweener DOLocalMoveY(this Transform p_target, float p_endValue, float p_duration)
        {
            Vector3 position = p_target.localPosition;
            position.y = p_endValue;
            p_target.localPosition = position;
            return new Tweener();
        }

        public static Tweener DORotate(this Transform p_target, Vector3 p_endValue, float p_duration)
        {
            p_target.rotation = Quaternion.Euler(p_endValue);
            return new Tweener();
        }

        // Tweens end when they are made, so none is left to kill.
        public static int DOKill(this Component p_target, bool p_complete = false) => 0;
    }
}
