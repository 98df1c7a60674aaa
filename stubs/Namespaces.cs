// Stand-ins for the DOTween (DG.Tweening) and Tapjoy (TapjoyUnity) namespaces: the scripts import
// them and call nothing in them, so each holds one unused class.
namespace DG.Tweening { internal class Unused { } }

namespace TapjoyUnity { internal class Unused { } }
