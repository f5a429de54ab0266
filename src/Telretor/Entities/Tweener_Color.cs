using DG.Tweening;
using UnityEngine;

namespace Telretor.Entities
{
    public static class Tweener_Color
    {
        /// <summary>
        /// Fades the node's CanvasGroup to the alpha.
        /// </summary>
        public static Tween Fade(this Node node, double duration, float alpha)
        {
            CanvasGroup group = Node_Color.Group(node);
            return node.Run(DOTween.To(() => group.alpha, a => group.alpha = a, alpha, (float)duration));
        }
    }
}
