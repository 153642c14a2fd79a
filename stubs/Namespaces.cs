// Stand-in for namespaces that the game only names in using lines (DOTween, Vectrosity, Timeline, Profiling, Serialization).
namespace DG.Tweening { internal class UsingOnly { } }
namespace Vectrosity { internal class UsingOnly { } }
namespace UnityEngine.Timeline { internal class UsingOnly { } }
namespace UnityEngine.Profiling { internal class UsingOnly { } }
namespace UnityEngine.Serialization { internal class UsingOnly { } }
