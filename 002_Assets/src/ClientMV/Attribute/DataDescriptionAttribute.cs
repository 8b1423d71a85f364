/*
 * Attribute for properties that stores a description text and a color string, with a default color
 * when none is given.
 */
using System;
using UnityEngine;

namespace ClientMV.Attribute
{
    [AttributeUsage(AttributeTargets.Property)]
    public class DataDescriptionAttribute : PropertyAttribute
    {
        public readonly string Text;
        public readonly string TextColor;
        
        public DataDescriptionAttribute(string text, string textColor = "#aaaaaa66")
        {
            Text = text;
            TextColor = textColor;
        }
    }
}
