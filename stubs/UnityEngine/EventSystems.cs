// Stand-in for Unity's UnityEngine.EventSystems (UIBehaviour, EventSystem, PointerEventData, the pointer handler interfaces).
namespace UnityEngine.EventSystems
{
    /// <summary>Base of the UI components.</summary>
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Start() { }
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    /// <summary>The scene's input hub; the latest enabled one is <see cref="current"/>. No pointer is simulated:
    /// a test sets <see cref="pointerOverGameObject"/>/<see cref="currentSelectedGameObject"/> to stand for one.</summary>
    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }
        public GameObject currentSelectedGameObject { get; set; }
        public GameObject pointerOverGameObject;

        public bool IsPointerOverGameObject() => pointerOverGameObject != null;

        private void OnEnable() => current = this;
        private void OnDisable() { if (current == this) current = null; }
    }

    public abstract class BaseEventData
    {
        protected BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
}
