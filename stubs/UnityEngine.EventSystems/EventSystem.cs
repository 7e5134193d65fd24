// Stand-in for Unity UI's EventSystem (the engine is not rebuilt): the current one; no UI is drawn, so nothing is selected or hit by a raycast.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; set; }

        // Unity makes an enabled EventSystem the current one when there is none.
        private void Awake()
        {
            if (current == null)
            {
                current = this;
            }
        }

        // Nothing reads the selection here.
        public void SetSelectedGameObject(GameObject p_selected)
        {
        }

        // No raycaster exists (nothing is drawn), so nothing is under the pointer.
        public void RaycastAll(PointerEventData p_eventData, List<RaycastResult> p_raycastResults)
        {
            p_raycastResults.Clear();
        }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; }
    }
}
