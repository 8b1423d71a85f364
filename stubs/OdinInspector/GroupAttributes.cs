// Stands in for Odin Inspector (Sirenix.OdinInspector): the layout-group attributes; the editor draws them, the game ignores them.
using System;

namespace Sirenix.OdinInspector
{
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = true)]
    public class FoldoutGroupAttribute : Attribute
    {
        /// <summary>
        /// Each constructor in this file drops its arguments; Odin keeps them, such as the group
        /// name and order, in public fields.
        /// </summary>
        public FoldoutGroupAttribute(string groupName, float order = 0) { }
        public FoldoutGroupAttribute(string groupName, bool expanded, float order = 0) { }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = true)]
    public class HorizontalGroupAttribute : Attribute
    {
        public float LabelWidth;
        public HorizontalGroupAttribute(string group, float width = 0, int marginLeft = 0, int marginRight = 0, float order = 0) { }
        public HorizontalGroupAttribute(float width = 0, int marginLeft = 0, int marginRight = 0, float order = 0) { }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = true)]
    public class VerticalGroupAttribute : Attribute
    {
        public VerticalGroupAttribute(string groupId, float order = 0) { }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = true)]
    public class BoxGroupAttribute : Attribute
    {
        public bool ShowLabel;
        public bool CenterLabel;
        /// <summary>
        /// Unlike Odin, this constructor leaves ShowLabel and CenterLabel false rather than setting
        /// them from its arguments.
        /// </summary>
        public BoxGroupAttribute(string group = "_DefaultBoxGroup", bool showLabel = true, bool centerLabel = false, float order = 0) { }
        public LabelAlignment Alignment;
        public bool CenterChildren;
        public bool SplitLongTextLabel;
        public GroupStyles Style;
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = true)]
    public class TitleGroupAttribute : Attribute
    {
        public TitleGroupAttribute(string title, string subtitle = null, TitleAlignments alignment = TitleAlignments.Left, bool horizontalLine = true, bool boldTitle = true, bool indent = false, float order = 0) { }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = true)]
    public class TabGroupAttribute : Attribute
    {
        public TabGroupAttribute(string tab, bool useFixedHeight = false, float order = 0) { }
        public TabGroupAttribute(string group, string tab, bool useFixedHeight = false, float order = 0) { }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = true)]
    public class ButtonGroupAttribute : Attribute
    {
        public ButtonGroupAttribute(string group = "_DefaultGroup", float order = 0) { }
    }
}
