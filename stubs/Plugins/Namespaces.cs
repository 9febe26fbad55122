// Stand-in namespaces that game files import without using anything from them.
namespace DravoTra.HillClimbRacing { internal static class SdkNamespaceMarker { } }

namespace Libraries.AchievementsSystem.Scripts { internal static class SdkNamespaceMarker { } }

namespace Scripts.GameStates { internal static class SdkNamespaceMarker { } }

namespace UnityEngine.Networking { internal static class SdkNamespaceMarker { } }

namespace UnityEngine.Rendering { internal static class SdkNamespaceMarker { } }
