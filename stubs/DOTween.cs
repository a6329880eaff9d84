// Stand-in for DOTween (tweening engine): a move completes at once, so nothing reads the frames between.
using UnityEngine;

namespace DG.Tweening
{
    public class Tweener { }

    public static class ShortcutExtensions
    {
        // No tween is ever running, so none is killed.
        public static int DOKill(this Transform t, bool complete = false) => 0;

        // Sets localPosition.y to endValue at once.
        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration)
        {
            var p = t.localPosition;
            p.y = endValue;
            t.localPosition = p;
            return new Tweener();
        }
    }
}
