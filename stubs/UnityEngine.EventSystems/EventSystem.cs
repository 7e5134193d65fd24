// Stand-in for Unity UI's EventSystem (the engine is not rebuilt): the current one, its selection, and raycasts answered from the host's list.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        // The host's hook (not Unity API): no UI is drawn, so no raycaster exists; the host lists here,
        // topmost first, the objects that are under the pointer.
        public readonly List<GameObject> ObjectsUnderPointer = new List<GameObject>();

        public static EventSystem current { get; set; }

        public GameObject currentSelectedGameObject { get; private set; }

        // Unity makes an enabled EventSystem the current one when there is none.
        private void Awake()
        {
            if (current == null)
            {
                current = this;
            }
        }

        public void SetSelectedGameObject(GameObject p_selected)
        {
            currentSelectedGameObject = p_selected;
        }

        public void RaycastAll(PointerEventData p_eventData, List<RaycastResult> p_raycastResults)
        {
            p_raycastResults.Clear();
            foreach (GameObject hit in ObjectsUnderPointer)
            {
                if (hit != null && hit.activeInHierarchy)
                {
                    p_raycastResults.Add(new RaycastResult { gameObject = hit });
                }
            }
        }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }
}
