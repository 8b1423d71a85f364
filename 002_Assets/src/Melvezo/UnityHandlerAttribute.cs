/*
 * Marks methods that JetBrains analysis should treat as used.
 */
using System;
using JetBrains.Annotations;

namespace Melvezo
{
    [AttributeUsage(AttributeTargets.Method)]
    [MeansImplicitUse(ImplicitUseKindFlags.Access)]
    public class UnityHandlerAttribute : Attribute
    {

    }
}
