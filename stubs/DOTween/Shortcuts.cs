// Small working replacement for DOTween (namespace DG.Tweening): the shortcuts on transforms,
// renderers, images and canvas groups that the game calls. Axis tweens set only their axis.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static Tweener Make(Component target, float duration, Func<bool, Action<float>> begin) => new Tweener(target.gameObject, duration, begin);

        static Tweener Axis(Component target, float endValue, float duration, Func<float> get, Action<float> set) =>
            Make(target, duration, relative =>
            {
                float start = get(), end = relative ? start + endValue : endValue;
                return p => set(Tween.Lerp(start, end, p));
            });

        static Vector3 With(Vector3 v, int axis, float value)
        {
            if (axis == 0) v.x = value;
            else if (axis == 1) v.y = value;
            else v.z = value;
            return v;
        }

        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration) =>
            Make(t, duration, relative =>
            {
                Vector3 start = t.position, end = relative ? start + endValue : endValue;
                return p => t.position = Tween.Lerp(start, end, p);
            });

        public static Tweener DOMoveX(this Transform t, float endValue, float duration) =>
            Axis(t, endValue, duration, () => t.position.x, v => t.position = With(t.position, 0, v));

        public static Tweener DOMoveY(this Transform t, float endValue, float duration) =>
            Axis(t, endValue, duration, () => t.position.y, v => t.position = With(t.position, 1, v));

        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration) =>
            Axis(t, endValue, duration, () => t.localPosition.x, v => t.localPosition = With(t.localPosition, 0, v));

        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration) =>
            Axis(t, endValue, duration, () => t.localPosition.y, v => t.localPosition = With(t.localPosition, 1, v));

        public static Tweener DOScaleY(this Transform t, float endValue, float duration) =>
            Axis(t, endValue, duration, () => t.localScale.y, v => t.localScale = With(t.localScale, 1, v));

        /// <summary>
        /// This stub ignores SetRelative and always ends at endValue on each axis, whereas DOTween
        /// adds endValue to the start scale in relative mode.
        /// </summary>
        public static Tweener DOScale(this Transform t, float endValue, float duration) =>
            Make(t, duration, relative =>
            {
                Vector3 start = t.localScale, end = Vector3.one * endValue;
                return p => t.localScale = Tween.Lerp(start, end, p);
            });

        /// <summary>
        /// This stub ignores mode and relative and lerps each Euler angle on its own, so it can
        /// turn the long way round, whereas DOTween's Fast mode takes the shortest rotation.
        /// </summary>
        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            Make(t, duration, relative =>
            {
                Vector3 start = t.eulerAngles;
                return p => t.eulerAngles = Tween.Lerp(start, endValue, p);
            });

        // Swings the scale out by punch and back: it ends where it began.
        public static Tweener DOPunchScale(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1) =>
            Make(t, duration, relative =>
            {
                Vector3 start = t.localScale;
                // This stub ignores vibrato and elasticity and makes one sine swing out and back,
                // whereas DOTween oscillates vibrato times.
                return p => t.localScale = start + punch * (p >= 1 ? 0 : (float)Math.Sin(Math.PI * p));
            });

        // Heads for endValue while arcing up by jumpPower in each of numJumps hops.
        public static Tweener DOJump(this Transform t, Vector3 endValue, float jumpPower, int numJumps, float duration) =>
            Make(t, duration, relative =>
            {
                Vector3 start = t.position;
                return p => t.position = Tween.Lerp(start, endValue, p) + new Vector3(0, jumpPower * (float)Math.Sin(Math.PI * (p * numJumps % 1)), 0);
            });

        // Passes through each point in turn, at an even speed along the way.
        public static Tweener DOPath(this Transform t, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10) =>
            Make(t, duration, relative =>
            {
                // This stub ignores pathType, pathMode and resolution and always runs straight
                // segments, so CatmullRom gives no curve here, unlike in DOTween.
                Vector3[] points = new[] { t.position }.Concat(path).ToArray();
                float[] lengths = points.Skip(1).Select((q, i) => Vector3.Distance(points[i], q)).ToArray();
                float total = lengths.Sum();
                return p =>
                {
                    if (p >= 1 || total <= 0)
                    {
                        t.position = points[^1];
                        return;
                    }
                    float d = p * total;
                    int i = 0;
                    while (i < lengths.Length - 1 && d > lengths[i]) d -= lengths[i++];
                    t.position = Tween.Lerp(points[i], points[i + 1], lengths[i] > 0 ? d / lengths[i] : 1);
                };
            });

        public static Tweener DOFade(this SpriteRenderer r, float endValue, float duration) =>
            Axis(r, endValue, duration, () => r.color.a, a => r.color = new Color(r.color.r, r.color.g, r.color.b, a));

        public static Tweener DOFade(this Image image, float endValue, float duration) =>
            Axis(image, endValue, duration, () => image.color.a, a => image.color = new Color(image.color.r, image.color.g, image.color.b, a));

        public static Tweener DOFade(this CanvasGroup group, float endValue, float duration) =>
            Axis(group, endValue, duration, () => group.alpha, a => group.alpha = a);

        public static Tweener DOAnchorPosX(this RectTransform r, float endValue, float duration) =>
            Axis(r, endValue, duration, () => r.anchoredPosition.x, x => r.anchoredPosition = new Vector2(x, r.anchoredPosition.y));

        public static Tweener DOPivotY(this RectTransform r, float endValue, float duration) =>
            Axis(r, endValue, duration, () => r.pivot.y, y => r.pivot = new Vector2(r.pivot.x, y));
    }
}
