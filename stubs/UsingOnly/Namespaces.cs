// Stand-in for outside namespaces that the game imports but takes nothing from (UniTask, PostProcessing, Unity UI Extensions and others):
// an empty namespace satisfies the `using`.
namespace Cysharp.Threading.Tasks { }
namespace UnityEngine.Rendering.PostProcessing { }
namespace UnityEngine.UI.Extensions { }
namespace UnityEngine.Extensions { }
namespace UnityEngine.AssetBundles { }
namespace UnityEngine.Assertions { }
namespace UnityEngine.Networking { }
