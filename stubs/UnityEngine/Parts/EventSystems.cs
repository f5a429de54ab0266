// Stand-in for UnityEngine.EventSystems (no Unity here): EventSystem.current and a raycast that
// finds nothing, as there are no raycasters.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void OnEnable()
        {
        }

        protected virtual void OnDisable()
        {
        }
    }

    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> s_Enabled = new List<EventSystem>();

        /// <summary>
        /// The last enabled EventSystem.
        /// </summary>
        public static EventSystem current { get; set; }

        protected override void OnEnable()
        {
            s_Enabled.Add(this);
            current = this;
        }

        protected override void OnDisable()
        {
            s_Enabled.Remove(this);
            if (current == this)
                current = s_Enabled.Count > 0 ? s_Enabled[s_Enabled.Count - 1] : null;
        }

        /// <summary>
        /// No raycasters here: nothing is ever hit.
        /// </summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
        }
    }

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem)
        {
        }

        public Vector2 position { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }
}
