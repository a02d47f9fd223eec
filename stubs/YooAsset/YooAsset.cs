// Stand-in for YooAsset: the game imports the namespace but uses nothing from it (assets load through the
// framework's modules and the Unity stand-in's Resources).
namespace YooAsset
{
    internal static class NamespaceMarker
    {
    }
}
