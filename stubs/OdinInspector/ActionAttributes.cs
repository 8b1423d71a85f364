// Stands in for Odin Inspector (Sirenix.OdinInspector): attributes that hang editor buttons and editor callbacks on members.
using System;

namespace Sirenix.OdinInspector
{
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    public class ButtonAttribute : Attribute
    {
        /// <summary>
        /// Each constructor in this file drops its arguments; Odin's attributes keep them in public
        /// fields that its editor reads.
        /// </summary>
        public ButtonAttribute() { }
        public ButtonAttribute(string name) { }
        public ButtonAttribute(int buttonSize) { }
        public ButtonAttribute(ButtonSizes size) { }
        public ButtonAttribute(string name, ButtonSizes buttonSize) { }
        public ButtonAttribute(string name, int buttonSize) { }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = true)]
    public class InlineButtonAttribute : Attribute
    {
        public InlineButtonAttribute(string action, string label = null) { }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = true)]
    public class OnValueChangedAttribute : Attribute
    {
        public OnValueChangedAttribute(string action, bool includeChildren = false) { }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = true)]
    public class OnInspectorGUIAttribute : Attribute
    {
        public OnInspectorGUIAttribute() { }
        public OnInspectorGUIAttribute(string action, bool append = true) { }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    public class CustomValueDrawerAttribute : Attribute
    {
        public CustomValueDrawerAttribute(string action) { }
    }
}
