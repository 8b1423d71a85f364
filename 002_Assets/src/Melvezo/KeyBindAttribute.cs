/*
 * Tags a method with a Unity KeyCode; the parameterless constructor leaves Key at
 * default(KeyCode), and only the constructors can set Key.
 */
using UnityEngine;


namespace Melvezo
{

    [System.AttributeUsage(System.AttributeTargets.Method)]
    [JetBrains.Annotations.MeansImplicitUse(JetBrains.Annotations.ImplicitUseKindFlags.Access)]
    public class KeyBindAttribute : System.Attribute
    {
        public KeyBindAttribute()
        {

        }

        public KeyBindAttribute(KeyCode key)
        {
            Key = key;
        }

        public KeyCode Key { get; private set; }

    }
}
