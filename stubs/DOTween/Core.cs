// Stand-in for DOTween's DG.Tweening.Core types the game names: the getter/setter delegates of DOTween.To and
// ABSAnimationComponent, the base of DOTween Pro's animation components.
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);

    public abstract class ABSAnimationComponent : MonoBehaviour
    {
        public abstract void DORestart();
    }
}

namespace DG.Tweening.Core.Easing
{
    // Imported by the game, nothing in it used.
    internal static class NamespaceMarker
    {
    }
}

namespace DG.Tweening.Plugins.Options
{
    // Imported by the game, nothing in it used.
    internal static class NamespaceMarker
    {
    }
}
