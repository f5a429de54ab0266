/*
 * Sets a node's local scale, either one float on all three axes or one value per axis.
 * RectTransform and plain transforms share localScale, so no type check is needed.
 */
using UnityEngine;

namespace Telretor.Entities
{
    /// <summary>
    /// The node's local scale.
    /// </summary>
    public static class Node_Scale
    {
        public static void SetScale(this Node node, float scale)
        {
            node.transform.localScale = new Vector3(scale, scale, scale);
        }

        public static void SetScale(this Node node, Vector3 scale)
        {
            node.transform.localScale = scale;
        }

        public static void SetScale(this Node node, float x, float y, float z)
        {
            node.transform.localScale = new Vector3(x, y, z);
        }
    }
}
