// Stands in for Odin Inspector (Sirenix.OdinInspector): attributes that change how the editor draws a field or method.
using System;

namespace Sirenix.OdinInspector
{
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    public class LabelTextAttribute : Attribute
    {
        /// <summary>
        /// Each constructor in this file drops its arguments; Odin's attributes keep them in public
        /// fields that its editor reads to draw the member.
        /// </summary>
        public LabelTextAttribute(string text) { }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    public class LabelWidthAttribute : Attribute
    {
        public LabelWidthAttribute(float width) { }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    public class HideLabelAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    public class IndentAttribute : Attribute
    {
        public IndentAttribute(int indentLevel = 1) { }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = true)]
    public class TitleAttribute : Attribute
    {
        public bool Bold;
        public bool HorizontalLine;
        public TitleAlignments TitleAlignment;
        /// <summary>
        /// Unlike Odin, this constructor leaves Bold, HorizontalLine and TitleAlignment at their
        /// default values rather than setting them from its arguments.
        /// </summary>
        public TitleAttribute(string title, string subtitle = null, TitleAlignments titleAlignment = TitleAlignments.Left, bool horizontalLine = true, bool bold = true) { }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = true)]
    public class InfoBoxAttribute : Attribute
    {
        public InfoBoxAttribute(string message, InfoMessageType infoMessageType = InfoMessageType.Info, string visibleIfMemberName = null) { }
        public InfoBoxAttribute(string message, string visibleIfMemberName) { }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    public class DisplayAsStringAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    public class EnumToggleButtonsAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    public class ToggleLeftAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    public class PropertyOrderAttribute : Attribute
    {
        public PropertyOrderAttribute(float order = 0) { }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    public class GUIColorAttribute : Attribute
    {
        public GUIColorAttribute(float r, float g, float b, float a = 1f) { }
        public GUIColorAttribute(string getColor) { }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    public class ValueDropdownAttribute : Attribute
    {
        public ValueDropdownAttribute(string valuesGetter) { }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    public class ListDrawerSettingsAttribute : Attribute
    {
        public bool DraggableItems;
        public bool HideAddButton;
        public bool Expanded;
        public bool ShowIndexLabels;
        public bool IsReadOnly;
        public int NumberOfItemsPerPage;
        public string OnBeginListElementGUI;
        public string OnEndListElementGUI;
        public string OnTitleBarGUI;
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    public class TableListAttribute : Attribute
    {
        public int CellPadding;
        public bool ShowIndexLabels;
        public bool IsReadOnly;
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    public class MinValueAttribute : Attribute
    {
        public MinValueAttribute(double minValue) { }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    public class MaxValueAttribute : Attribute
    {
        public MaxValueAttribute(double maxValue) { }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    public class MinMaxSliderAttribute : Attribute
    {
        public MinMaxSliderAttribute(float minValue, float maxValue, bool showFields = false) { }
    }
}
