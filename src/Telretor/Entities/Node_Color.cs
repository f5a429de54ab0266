/*
 * Sets a node's alpha through its CanvasGroup, adding one on first use; Fade in Tweener_Color
 * tweens the same group it gets from Group.
 */
using UnityEngine;

namespace Telretor.Entities
{
    /// <summary>
    /// The node's alpha, kept on its CanvasGroup.
    /// </summary>
    public static class Node_Color
    {
        public static void SetFade(this Node node, float alpha)
        {
            Group(node).alpha = alpha;
        }

        internal static CanvasGroup Group(Node node)
        {
            CanvasGroup group = node.GetComponent<CanvasGroup>();
            // Adding on demand lets alpha be set or faded without a prepared component.
            return group != null ? group : node.gameObject.AddComponent<CanvasGroup>();
        }
    }
}
