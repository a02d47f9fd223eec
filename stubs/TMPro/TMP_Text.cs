// Stand-in for TextMeshPro: text components.
namespace TMPro
{
    public class TMP_Text
    {
    }
}
