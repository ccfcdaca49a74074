// Stand-in for DOTween (DG.Tweening.ShortcutExtensions / ShortcutExtensions46): the DO... shortcuts on Transform and UI components.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>
    /// Each shortcut builds a tween through DOTween.To from a getter and a setter that close over
    /// the component, then Target tags the component as the tween's target so that DOKill can find
    /// it later through TweenManager.Kill. With snapping on, the setter rounds every value it
    /// writes. The single-axis shortcuts read the whole position on each frame and replace only one
    /// of its components.
    /// </summary>
    public static class ShortcutExtensions
    {
        static float Snap(float v, bool snapping) { return snapping ? (float)System.Math.Round(v) : v; }
        static Vector3 Snap(Vector3 v, bool snapping) { return snapping ? new Vector3(Snap(v.x, true), Snap(v.y, true), Snap(v.z, true)) : v; }

        static Tweener Target(Tweener t, object target) { t.target = target; return t; }

        public static int DOKill(this Component target, bool complete = false)
        {
            return TweenManager.Kill(target, complete);
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Target(DOTween.To(() => target.position, v => target.position = Snap(v, snapping), endValue, duration), target);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Target(DOTween.To(() => target.position.y, v => { Vector3 p = target.position; p.y = Snap(v, snapping); target.position = p; }, endValue, duration), target);
        }

        public static Tweener DOMoveZ(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Target(DOTween.To(() => target.position.z, v => { Vector3 p = target.position; p.z = Snap(v, snapping); target.position = p; }, endValue, duration), target);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Target(DOTween.To(() => target.localPosition.y, v => { Vector3 p = target.localPosition; p.y = Snap(v, snapping); target.localPosition = p; }, endValue, duration), target);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Target(DOTween.To(() => target.localScale, v => target.localScale = v, endValue, duration), target);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        /// <summary>Turns to the given local euler angles, each axis the short way round.</summary>
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration)
        {
            // DOTween's DOLocalRotate also takes an optional RotateMode argument. This stub takes
            // none and always turns each euler axis by the shortest signed angle that DeltaAngle
            // finds.
            return Target(EulerTween(() => target.localEulerAngles, v => target.localEulerAngles = v, endValue, duration), target);
        }

        public static Tweener DOLocalRotateQuaternion(this Transform target, Quaternion endValue, float duration)
        {
            Tweener t = new TweenerCore<Quaternion>(() => target.localRotation, v => target.localRotation = v, endValue, duration,
                (a, b, f) => Quaternion.Lerp(a, b, f));
            return Target(t, target);
        }

        /// <summary>Shortest signed turn from a to b in degrees, in (-180, 180].</summary>
        static float DeltaAngle(float a, float b)
        {
            float d = (b - a) % 360f;
            if (d > 180f) d -= 360f;
            if (d <= -180f) d += 360f;
            return d;
        }

        static Tweener EulerTween(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            // The end angle is moved by whole turns to lie within 180 degrees of the start.
            return new TweenerCore<Vector3>(getter, setter, endValue, duration, (a, b, f) =>
            {
                b = new Vector3(a.x + DeltaAngle(a.x, b.x), a.y + DeltaAngle(a.y, b.y), a.z + DeltaAngle(a.z, b.z));
                return Lerp.V3(a, b, f);
            });
        }
    }

    public static class ShortcutExtensions46
    {
        static float Snap(float v, bool snapping) { return snapping ? (float)System.Math.Round(v) : v; }
        static Vector2 Snap(Vector2 v, bool snapping) { return snapping ? new Vector2(Snap(v.x, true), Snap(v.y, true)) : v; }
        static Tweener Target(Tweener t, object target) { t.target = target; return t; }

        /// <summary>Tweens the group's alpha to endValue.</summary>
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return Target(DOTween.To(() => target.alpha, v => target.alpha = v, endValue, duration), target);
        }

        /// <summary>Tweens the alpha of the graphic's colour (Image, Text, RawImage ...).</summary>
        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return Target(DOTween.To(() => target.color.a, v => { Color c = target.color; c.a = v; target.color = c; }, endValue, duration), target);
        }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            return Target(DOTween.To(() => target.color, v => target.color = v, endValue, duration), target);
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return Target(DOTween.To(() => target.anchoredPosition, v => target.anchoredPosition = Snap(v, snapping), endValue, duration), target);
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return Target(DOTween.To(() => target.anchoredPosition.x, v => { Vector2 p = target.anchoredPosition; p.x = Snap(v, snapping); target.anchoredPosition = p; }, endValue, duration), target);
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return Target(DOTween.To(() => target.anchoredPosition.y, v => { Vector2 p = target.anchoredPosition; p.y = Snap(v, snapping); target.anchoredPosition = p; }, endValue, duration), target);
        }

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return Target(DOTween.To(() => target.sizeDelta, v => target.sizeDelta = Snap(v, snapping), endValue, duration), target);
        }
    }
}
