// Stand-in for Unity's UI Image: sprite and fill amount are kept values.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        private float _fillAmount = 1f;

        public Sprite sprite { get; set; }

        // Clamped to [0, 1].
        public float fillAmount
        {
            get => _fillAmount;
            set => _fillAmount = Mathf.Clamp01(value);
        }

        // Sprites are blank placeholders with no pixel size, so the rect keeps its size.
        public void SetNativeSize()
        {
        }
    }
}
