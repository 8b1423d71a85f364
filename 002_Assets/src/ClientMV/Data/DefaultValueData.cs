/*
 * Declares a two-value enum, Common as 0 and Final as 1.
 */
namespace ClientMV.Data
{
    using UnityEngine;

    public enum DefaultValueType
    {
        Common = 0,
        Final = 1,
    }
}
