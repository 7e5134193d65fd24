// Stand-in for Unity UI's pointer event data and handler interfaces (the engine is not rebuilt): what the handlers read.
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        public BaseEventData(EventSystem p_eventSystem)
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton
        {
            Left = 0,
            Right = 1
        }

        public PointerEventData(EventSystem p_eventSystem) : base(p_eventSystem)
        {
        }

        public Vector2 position { get; set; }

        public InputButton button { get; set; }

        public int clickCount { get; }
    }

    public interface IEventSystemHandler
    {
    }

    // Only markers here: no pointer enters or leaves anything (nothing is drawn), so nothing calls their handlers.
    public interface IPointerEnterHandler : IEventSystemHandler
    {
    }

    public interface IPointerExitHandler : IEventSystemHandler
    {
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData p_eventData);
    }
}
