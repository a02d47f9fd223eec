// Stand-in for Unity's GraphicRaycaster: the game only switches it on and off to let a canvas take input.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class GraphicRaycaster : UIBehaviour
    {
    }
}
