// Stand-in for the LitJson plug-in: the game names the namespace and uses nothing in it; a namespace from another assembly exists only through a type.
namespace LitJson
{
    internal static class NamespaceMarker { }
}
