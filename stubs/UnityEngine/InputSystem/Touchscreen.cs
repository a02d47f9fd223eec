// Stand-in for Unity's Input System device access: the headless player has no touchscreen.
using UnityEngine.InputSystem.Controls;
using UnityEngine.InputSystem.Utilities;

namespace UnityEngine.InputSystem
{
    public class Touchscreen
    {
        private readonly TouchControl[] _touches = new TouchControl[0];

        public static Touchscreen current => null;

        public ReadOnlyArray<TouchControl> touches => new ReadOnlyArray<TouchControl>(_touches);
    }
}

namespace UnityEngine.InputSystem.Controls
{
    public class TouchControl
    {
    }
}

namespace UnityEngine.InputSystem.Utilities
{
    public struct ReadOnlyArray<TValue>
    {
        private readonly TValue[] _array;

        public ReadOnlyArray(TValue[] array)
        {
            _array = array;
        }

        public int Count => _array == null ? 0 : _array.Length;
    }
}

namespace UnityEngine.InputSystem.UI
{
    // The game imports this namespace without using anything from it.
    internal static class NamespaceMarker
    {
    }
}
