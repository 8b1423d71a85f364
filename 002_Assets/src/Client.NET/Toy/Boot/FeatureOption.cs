using UnityEngine;


namespace Melvezo
{
    #region =====Feature Option=====
    [SerializeField]
    public enum FeatureOption
    {
        Enable,
        Disable,
        Hide,
        None,
        On = Enable,
        Enabled = Enable,
    }
    #endregion
}
