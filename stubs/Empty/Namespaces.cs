// Stand-in for plug-in namespaces the game imports without using any of their types (Rewired, MEC, NodeCanvas, EnhancedScroller), written for this project.
// A namespace with no type is not written into the assembly, so each holds one internal marker type.
namespace Rewired { internal static class NamespaceMarker { } }
namespace MEC { internal static class NamespaceMarker { } }
namespace NodeCanvas.Framework { internal static class NamespaceMarker { } }
namespace EnhancedUI.EnhancedScroller { internal static class NamespaceMarker { } }
