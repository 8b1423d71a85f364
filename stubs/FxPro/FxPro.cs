// Stands in for FxPro (FxPro): the camera post effect callers switch on and off and whose bloom settings they set
// by field name; the stand-in's player draws nothing, so the settings are only kept.
using UnityEngine;

public class FxPro : MonoBehaviour
{
    public FxProNS.BloomHelperParams BloomParams = new FxProNS.BloomHelperParams();
}

namespace FxProNS
{
    // The bloom settings object; its fields are reached by reflection from the presentation data.
    public class BloomHelperParams
    {
    }
}
