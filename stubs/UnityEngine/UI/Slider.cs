// Stand-in for Unity's UI Slider: its value, kept within the default range 0..1.
namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        private float _value;

        public float value
        {
            get => _value;
            set => _value = Mathf.Clamp01(value);
        }
    }
}
