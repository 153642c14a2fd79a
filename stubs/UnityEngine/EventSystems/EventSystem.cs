// Stand-in for UnityEngine.EventSystems: EventSystem (UI raycasts), pointer data and raycast results.
// A graphic's screen rectangle: its rect's world corners, which are pixels on an overlay canvas (else through the canvas camera).
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour { }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
        public bool used { get; private set; }
        public void Use() { used = true; }
        public virtual void Reset() { used = false; }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
        public int depth, sortingOrder;
        public Vector2 screenPosition;
    }

    public class EventSystem : UIBehaviour
    {
        static EventSystem cur;
        public static EventSystem current
        {
            get => cur != null && cur.isActiveAndEnabled ? cur : FindObjectsOfType<EventSystem>().FirstOrDefault(e => e.enabled);
            set => cur = value;
        }

        // Graphics hit by the pointer, topmost first: higher canvas sortingOrder, then later in the hierarchy.
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            var order = new Dictionary<Transform, int>();
            var corners = new Vector3[4];
            foreach (var g in FindObjectsOfType<Graphic>())
            {
                var canvas = g.canvas;
                var rt = g.rectTransform;
                // Hits come from testing each raycast-target graphic's screen rectangle directly,
                // with no raycaster component needed on the canvas and no mask clipping. Unity
                // gathers UI hits through raycaster components such as GraphicRaycaster.
                if (!g.raycastTarget || !g.isActiveAndEnabled || canvas == null || !canvas.enabled || rt == null) continue;
                rt.GetWorldCorners(corners);
                Vector2 min = canvas.ToScreen(corners[0]), max = min;
                for (int i = 1; i < 4; i++) { var p = canvas.ToScreen(corners[i]); min = new Vector2(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y)); max = new Vector2(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y)); }
                var pos = eventData.position;
                if (pos.x < min.x || pos.x > max.x || pos.y < min.y || pos.y > max.y) continue;
                if (!order.ContainsKey(g.transform)) Number(g.transform.root, order);
                raycastResults.Add(new RaycastResult { gameObject = g.gameObject, depth = order[g.transform], sortingOrder = canvas.sortingOrder, screenPosition = pos });
            }
            raycastResults.Sort((a, b) => a.sortingOrder != b.sortingOrder ? b.sortingOrder.CompareTo(a.sortingOrder) : b.depth.CompareTo(a.depth));
        }

        static void Number(Transform t, Dictionary<Transform, int> order)
        {
            order[t] = order.Count;
            foreach (Transform c in t) Number(c, order);
        }
    }
}
