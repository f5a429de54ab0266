using DG.Tweening;
using UnityEngine;

namespace Telretor.Entities
{
    public static class Tweener_Move
    {
        /// <summary>
        /// Moves a UI node to the anchored position (x, y), any other node to the local position.
        /// </summary>
        public static Tween Move(this Node node, float duration, float x, float y, float z = 0)
        {
            RectTransform rect = node.transform as RectTransform;
            if (rect != null)
            {
                return node.Run(DOTween.To(() => rect.anchoredPosition, p => rect.anchoredPosition = p, new Vector2(x, y), duration));
            }
            Transform t = node.transform;
            return node.Run(DOTween.To(() => t.localPosition, p => t.localPosition = p, new Vector3(x, y, z), duration));
        }
    }
}
