// Satisfies usings of packages whose types src never uses. A namespace is seen from another
// assembly only through a type in it, so each holds one internal placeholder.
namespace Ara { internal static class NamespacePlaceholder { } }
namespace Doozy.Engine.Utils { internal static class NamespacePlaceholder { } }
namespace Doozy.Engine.Progress { internal static class NamespacePlaceholder { } }
namespace Doozy.Engine.Progress.Tweeners { internal static class NamespacePlaceholder { } }
namespace Doozy.Engine.UI { internal static class NamespacePlaceholder { } }
namespace Spine.Unity { internal static class NamespacePlaceholder { } }
namespace NaughtyAttributes { internal static class NamespacePlaceholder { } }
namespace UnityEngine.Profiling { internal static class NamespacePlaceholder { } }
namespace UnityEngine.Assertions { internal static class NamespacePlaceholder { } }
namespace UnityEngine.U2D { internal static class NamespacePlaceholder { } }
