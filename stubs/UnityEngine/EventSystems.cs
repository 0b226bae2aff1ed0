// Stand-in for the game engine's event system types that the game implements: the pointer-down handler
// interface and its event data. Written from the game's calls.
namespace UnityEngine.EventSystems
{
    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public class PointerEventData
    {
        public Vector2 position;

        public PointerEventData()
        {
        }
    }
}
