/*
 * Reads and writes a node's 2D position: the anchored position when the transform is a
 * RectTransform, otherwise the local position. The single-axis setters read the other axis and
 * write both through SetPosition, so the two kinds of transform are handled alike.
 */
using UnityEngine;

namespace Telretor.Entities
{
    /// <summary>
    /// The node's position: the anchored position of a UI node, else the local position.
    /// </summary>
    public static class Node_Position
    {
        public static void SetPosition(this Node node, Vector2 position)
        {
            RectTransform rect = node.transform as RectTransform;
            if (rect != null)
            {
                rect.anchoredPosition = position;
            }
            else
            {
                // The current z is kept, so setting a 2D position never moves the node in depth.
                node.transform.localPosition = new Vector3(position.x, position.y, node.transform.localPosition.z);
            }
        }

        public static void SetPositionX(this Node node, float x)
        {
            // For example, at (3, 5), SetPositionX(8) reads y as 5 and writes (8, 5).
            node.SetPosition(new Vector2(x, node.GetPositionY()));
        }

        public static void SetPositionY(this Node node, float y)
        {
            node.SetPosition(new Vector2(node.GetPositionX(), y));
        }

        public static float GetPositionX(this Node node)
        {
            return GetPosition(node).x;
        }

        public static float GetPositionY(this Node node)
        {
            return GetPosition(node).y;
        }

        private static Vector2 GetPosition(Node node)
        {
            RectTransform rect = node.transform as RectTransform;
            return rect != null ? rect.anchoredPosition : (Vector2)node.transform.localPosition;
        }
    }
}
