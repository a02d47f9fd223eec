// Stand-in for Unity's Selectable: the interactable flag and the target graphic of buttons, toggles and sliders.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;

        // Not serialized here: the Graphic on the same GameObject, as Unity's default controls are set up.
        public Graphic targetGraphic => GetComponent<Graphic>();

        public Image image => targetGraphic as Image;
    }
}
