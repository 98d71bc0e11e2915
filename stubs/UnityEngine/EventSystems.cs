// Stand-in for UnityEngine.EventSystems: the drag handler interfaces and pointer data, and a small event
// system that sends a touch drag to the active drag handlers, a frame a point.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position;
        public Vector2 pressPosition;
    }

    public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }

    public class EventTrigger : MonoBehaviour { }

    public static class EventSystem
    {
        /// <summary>The first point begins the drag, each later one moves it, and the drag ends on the last.</summary>
        public static void Drag(IList<Vector2> points)
        {
            var data = new PointerEventData { pressPosition = points[0] };
            for (int i = 0; i < points.Count; i++)
            {
                int index = i;
                PlayerLoop.Frame(() =>
                {
                    data.position = points[index];
                    foreach (Behaviour b in Object.FindObjectsOfType<Behaviour>())
                    {
                        if (!b.enabled) continue;
                        if (index == 0) (b as IBeginDragHandler)?.OnBeginDrag(data);
                        else (b as IDragHandler)?.OnDrag(data);
                        if (index == points.Count - 1) (b as IEndDragHandler)?.OnEndDrag(data);
                    }
                });
            }
        }
    }
}
