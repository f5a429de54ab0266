/*
 * Tweens a node's local scale and registers the tween with Run, so StopTweens can kill it; the
 * one-float form scales every axis evenly.
 */
using DG.Tweening;
using UnityEngine;

namespace Telretor.Entities
{
    public static class Tweener_Scale
    {
        public static Tween Scale(this Node node, float duration, float scale)
        {
            return node.Scale(duration, scale, scale, scale);
        }

        public static Tween Scale(this Node node, float duration, float x, float y, float z)
        {
            return node.Run(node.transform.DOScale(new Vector3(x, y, z), duration));
        }
    }
}
