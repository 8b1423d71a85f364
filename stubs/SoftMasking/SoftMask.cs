// Stands in for Soft Mask (SoftMasking.SoftMask): the mask component callers look for among a graphic's parents.
using UnityEngine.EventSystems;

namespace SoftMasking
{
    public class SoftMask : UIBehaviour
    {
    }
}
