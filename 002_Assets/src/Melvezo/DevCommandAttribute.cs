/*
 * Marks a method as a dev command, with an optional group and friendly name (null when omitted)
 * and a Public flag that starts true.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;


namespace Melvezo
{                        
    [AttributeUsage(AttributeTargets.Method)]
    [MeansImplicitUse(ImplicitUseKindFlags.Access)]
    public class DevCommandAttribute : Attribute
    {
        public string Group;
        public string FriendlyName;
        public bool Public = true;

        public DevCommandAttribute(string group = null, string friendlyName = null)
        {
            Group = group;
            FriendlyName = friendlyName;
        }
    }
}
