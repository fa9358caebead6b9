// Stand-in for the Unity engine: UnityEngine.EventSystems pointer handlers and PointerEventData, which a
// game button implements. NGUI drives the game's input, so nothing calls them but a test.
namespace UnityEngine.EventSystems
{
    public class PointerEventData { }

    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
}
