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
        /// <summary>
        /// Aliases share the underlying value, so they compare equal and ToString may print either
        /// name.
        /// </summary>
        On = Enable,
        Off = Disable,
        // the debug feature's names in the tutorial module: Type1 shows the debug menu over the tutorial, Type2 shows it inert, Invisible hides it
        Invisible = Hide,
        Type1 = Enable,
        Type2 = Disable,
        Enabled = Enable,
    }
    #endregion
}
