using DG.Tweening;

namespace Telretor.Entities
{
    /// <summary>
    /// Timing steps: a wait, and a callback that runs when it is reached.
    /// </summary>
    public static class Tweener_Delay
    {
        public static Tween Delay(this Node node, float duration)
        {
            return node.Run(DOTween.Sequence().AppendInterval(duration));
        }

        public static Tween Finish(this Node node, TweenCallback callback)
        {
            return node.Run(DOTween.Sequence().AppendCallback(callback));
        }
    }
}
