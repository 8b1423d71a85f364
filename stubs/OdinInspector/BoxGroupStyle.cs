// Stands in for Odin Inspector (Sirenix.OdinInspector): the box-group label alignment and style options and the Required marker; the editor uses them, the game ignores them.
using System;

namespace Sirenix.OdinInspector
{
    public enum LabelAlignment
    {
        Left,
        Center,
        Right
    }

    public enum GroupStyles
    {
        None,
        Box
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    public class RequiredAttribute : Attribute
    {
    }
}
