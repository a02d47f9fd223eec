// Stand-in for Unity's EventSystem: the headless player has no pointer, so no pointer is ever over the UI.
namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        private static EventSystem _current;

        // Made on first use when no EventSystem component has been enabled yet.
        public static EventSystem current
        {
            get
            {
                if (_current == null)
                {
                    _current = new GameObject("EventSystem").AddComponent<EventSystem>();
                }
                return _current;
            }
        }

        private void OnEnable()
        {
            _current = this;
        }

        public bool IsPointerOverGameObject()
        {
            return false;
        }

        public bool IsPointerOverGameObject(int pointerId)
        {
            return false;
        }
    }
}
