// Stand-in for Unity's EventSystems (UnityEngine.EventSystems): pointer event data, handler interfaces, ExecuteEvents.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    /// <summary>Base of the uGUI components.</summary>
    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    /// <summary>The scene's event system; the last one enabled is current, as in Unity.</summary>
    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> Systems = new List<EventSystem>();

        public static EventSystem current
        {
            get
            {
                Systems.RemoveAll(s => !s);
                return Systems.Count > 0 ? Systems[Systems.Count - 1] : null;
            }
        }

        private void OnEnable()
        {
            Systems.Remove(this);
            Systems.Add(this);
        }

        private void OnDisable() => Systems.Remove(this);
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public InputButton button { get; set; } = InputButton.Left;
    }

    /// <summary>Sends an event to the handlers on one object, as the event system does for a click.</summary>
    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static EventFunction<IPointerClickHandler> pointerClickHandler { get; } =
            (handler, data) => handler.OnPointerClick((PointerEventData)data);

        /// <summary>Calls every active and enabled handler of type T on the object; true when there was one.</summary>
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            if (!target) return false;
            var handlers = new List<T>();
            foreach (T handler in target.GetComponents<T>())
                if (handler is not Behaviour behaviour || behaviour.isActiveAndEnabled)
                    handlers.Add(handler);
            foreach (T handler in handlers)
                functor(handler, eventData);
            return handlers.Count > 0;
        }
    }
}
