/*
 * Mirrors a UI graphic's vertices horizontally, vertically or both, as a mesh modifier on the same
 * object. Unity's graphic rebuild passes the vertices to ModifyMesh(VertexHelper), and OnValidate
 * marks them dirty so an inspector change triggers a rebuild.
 */
namespace UnityEngine.UI.Extensions
{
    [RequireComponent(typeof(RectTransform), typeof(Graphic))]
    [DisallowMultipleComponent]
    [AddComponentMenu("UI/Effects/Extensions/Flippable")]
    public class UIFlippable : MonoBehaviour, IMeshModifier
    {
        /// <summary>
        /// Setting this to true flips the image along the X Axis
        /// </summary>
        [SerializeField]
        private bool m_Horizontal = false;

        /// <summary>
        /// Setting this to true flips the image along the Y axis
        /// </summary>
        [SerializeField]
        private bool m_Veritical = false;
        public bool horizontal { get { return m_Horizontal; } set { m_Horizontal = value; } }
        public bool vertical { get { return m_Veritical; } set { m_Veritical = value; } }

        #region IMeshModifier Members


        public void ModifyMesh(Mesh mesh)
        {
        }

        public void ModifyMesh(VertexHelper verts)
        {
            RectTransform rt = (RectTransform)transform;
            // Each vertex is read, reflected and written back at its own index. The reflection x +
            // (cx - x) * 2 equals 2cx - x: with rect center 10, a vertex at 30 moves to -10.
            // Because the center comes from the rect, which is measured from the pivot, the
            // flipped mesh covers the same rect for any pivot.
            for (int i = 0; i < verts.currentVertCount; i++)
            {
                UIVertex vert = new UIVertex();
                verts.PopulateUIVertex(ref vert, i);
                // Modify positions
                vert.position = new Vector3(
                    (m_Horizontal ? (vert.position.x + (rt.rect.center.x - vert.position.x) * 2) : vert.position.x),
                    (m_Veritical ? (vert.position.y + (rt.rect.center.y - vert.position.y) * 2) : vert.position.y),
                    vert.position.z
                    );

                verts.SetUIVertex(vert, i);
            }
        }
        #endregion

        protected void OnValidate()
        {
            GetComponent<Graphic>().SetVerticesDirty();
        }
    }
}
