// Stand-in for Coffee's UIEffect package: UIShiny (a shine effect, looks only: the game finds, disables and
// destroys it) and the two namespaces the game imports without using anything from them.
using UnityEngine;

namespace Coffee.UIExtensions
{
    public class UIShiny : MonoBehaviour
    {
    }
}

namespace Coffee.UIEffects
{
    internal static class NamespaceMarker
    {
    }
}

namespace Coffee.UIEffect
{
    internal static class NamespaceMarker
    {
    }
}
