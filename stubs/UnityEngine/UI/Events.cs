// Stand-in for the Unity engine: UnityEngine.Events (UnityEvent with runtime listeners), UnityEngine.EventSystems drag input, UnityEngine.Networking namespace.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray())
            {
                call();
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }

    /// <summary>
    /// Unity's PointerEventData needs an EventSystem to construct; this one has a parameterless
    /// constructor.
    /// </summary>
    public class PointerEventData
    {
        public bool dragging { get; set; }
        public Vector2 position { get; set; }
        public Vector2 pressPosition { get; set; }
    }
}

namespace UnityEngine.Networking
{
    internal class NetworkingNamespace
    {
    }
}
