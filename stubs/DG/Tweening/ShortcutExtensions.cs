// Stand-in for the DOTween tween library (DG.Tweening): the shortcut tweens the scripts start on transforms and texts.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        private static Vector3 Lerp(Vector3 a, Vector3 b, float p) => a + (b - a) * p;

        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration)
        {
            Vector3 from = default;
            return new Tweener(t, duration, () => from = t.position, p => t.position = Lerp(from, endValue, p));
        }

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
        {
            Vector3 from = default;
            return new Tweener(t, duration, () => from = t.localScale, p => t.localScale = Lerp(from, endValue, p));
        }

        // FastBeyond360: the euler angles run from the current ones to endValue, turning full circles if asked.
        // WorldAxisAdd: endValue is a turn added on top of the starting rotation, about the world axes.
        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration, RotateMode mode)
        {
            Vector3 fromEuler = default;
            Quaternion from = Quaternion.identity;
            return new Tweener(t, duration, () => { fromEuler = t.eulerAngles; from = t.rotation; }, p =>
            {
                if (mode == RotateMode.WorldAxisAdd) t.rotation = Quaternion.Euler(endValue * p) * from;
                else t.rotation = Quaternion.Euler(Lerp(fromEuler, endValue, p));
            });
        }

        // Jumps to a new random offset within strength `vibrato` times a second (shrinking as it ends when fadeOut),
        // and settles back on the start position at the end.
        public static Tweener DOShakePosition(this Transform t, float duration, Vector3 strength, int vibrato = 10,
            float randomness = 90f, bool snapping = false, bool fadeOut = true)
        {
            Vector3 from = default;
            int shakes = Mathf.Max(1, Mathf.RoundToInt(vibrato * duration));
            int current = -1;
            Vector3 offset = Vector3.zero;
            var tween = new Tweener(t, duration, () => from = t.position, p =>
            {
                if (p >= 1f) { t.position = from; return; }
                int k = Mathf.Min(shakes - 1, (int)(p * shakes));
                if (k != current)
                {
                    current = k;
                    float scale = fadeOut ? 1f - (float)k / shakes : 1f;
                    offset = new Vector3(Random.Range(-1f, 1f) * strength.x, Random.Range(-1f, 1f) * strength.y,
                        Random.Range(-1f, 1f) * strength.z) * scale;
                }
                Vector3 pos = from + offset;
                if (snapping) pos = new Vector3(Mathf.Round(pos.x), Mathf.Round(pos.y), Mathf.Round(pos.z));
                t.position = pos;
            });
            return tween.SetEase(Ease.Linear);
        }

        public static Tweener DOFade(this Text text, float endValue, float duration)
        {
            float from = 0f;
            return new Tweener(text, duration, () => from = text.color.a, p =>
            {
                Color c = text.color;
                c.a = from + (endValue - from) * p;
                text.color = c;
            });
        }
    }
}
