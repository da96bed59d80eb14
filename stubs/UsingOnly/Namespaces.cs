// Stand-in for outside namespaces that the game imports but takes nothing from (UniTask, PostProcessing, Unity UI Extensions,
// Unity's Assertions and Networking and others). A namespace only exists in a referenced assembly if a type is in it,
// hence one internal placeholder each.
namespace Cysharp.Threading.Tasks
{
    internal static class NamespacePlaceholder { }
}

namespace UnityEngine.Rendering.PostProcessing
{
    internal static class NamespacePlaceholder { }
}

namespace UnityEngine.UI.Extensions
{
    internal static class NamespacePlaceholder { }
}

namespace UnityEngine.Extensions
{
    internal static class NamespacePlaceholder { }
}

namespace UnityEngine.AssetBundles
{
    internal static class NamespacePlaceholder { }
}

namespace UnityEngine.Assertions
{
    internal static class NamespacePlaceholder { }
}

namespace UnityEngine.Networking
{
    internal static class NamespacePlaceholder { }
}
