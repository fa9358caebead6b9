// Stand-in for the Unity engine: the UnityEngine.UI and UnityEngine.Events namespaces, which game files
// import but take nothing from. A namespace exists only with a type in it, so each has one internal type.
namespace UnityEngine.UI
{
    internal sealed class NamespaceMarker { }
}

namespace UnityEngine.Events
{
    internal sealed class NamespaceMarker { }
}
