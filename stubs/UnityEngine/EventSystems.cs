// A plain stand-in for the Unity engine: the EventSystem turns the host's touches into UI pointer events.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }

    public class PointerEventData
    {
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
    }

    public class EventSystem : MonoBehaviour
    {
        private readonly Dictionary<int, (GameObject target, PointerEventData data)> pressed = new Dictionary<int, (GameObject, PointerEventData)>();

        // A new finger presses, a moved finger drags, a lifted finger releases (and clicks where it pressed).
        private void Update()
        {
            var seen = new HashSet<int>();
            // Only touches are turned into pointer events here; mouse input never reaches
            // handlers, unlike Unity's standalone input module.
            for (int i = 0; i < Input.touchCount; i++)
            {
                Touch touch = Input.GetTouch(i);
                seen.Add(touch.fingerId);
                if (pressed.TryGetValue(touch.fingerId, out var press))
                {
                    press.data.delta = touch.position - press.data.position;
                    press.data.position = touch.position;
                    // OnDrag fires on any movement at all, without the pixel drag threshold that
                    // Unity's event system applies first.
                    if (press.data.delta != Vector2.zero)
                        Execute<IDragHandler>(press.target, h => h.OnDrag(press.data));
                    continue;
                }
                var data = new PointerEventData { position = touch.position };
                GameObject target = Raycast(touch.position);
                pressed[touch.fingerId] = (target, data);
                Execute<IPointerDownHandler>(target, h => h.OnPointerDown(data));
            }
            foreach (int id in pressed.Keys.Where(id => !seen.Contains(id)).ToArray())
            {
                var (target, data) = pressed[id];
                pressed.Remove(id);
                Execute<IPointerUpHandler>(target, h => h.OnPointerUp(data));
                if (target != null && Raycast(data.position) == target)
                    Execute<IPointerClickHandler>(target, h => h.OnPointerClick(data));
            }
        }

        // The topmost (last in hierarchy order) Graphic that covers the point.
        private static GameObject Raycast(Vector2 screenPoint)
            => Engine.objects.Where(go => go.transform.parent == null).SelectMany(go => go.transform.SelfAndDescendants())
                .Select(t => t.GetComponent<Graphic>())
                .LastOrDefault(g => g != null && g.raycastTarget && g.isActiveAndEnabled && g.rectTransform != null && g.rectTransform.ScreenRect.Contains(screenPoint))
                ?.gameObject;

        private static void Execute<T>(GameObject target, Action<T> handle)
        {
            for (Transform t = target != null ? target.transform : null; t != null; t = t.parent)
            {
                T[] handlers = t.gameObject.components.OfType<T>().ToArray();
                if (handlers.Length == 0)
                    continue;
                foreach (T handler in handlers)
                    handle(handler);
                return;
            }
        }
    }
}
