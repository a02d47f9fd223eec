// Stand-in for Unity's UI Mask: the game only finds it and switches it on and off.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Mask : UIBehaviour
    {
    }
}
