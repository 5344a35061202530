// Stand-in for UnityEngine.UI.Mask: marks a masking object (nothing is clipped: nothing is drawn).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Mask : UIBehaviour
    {
    }
}
