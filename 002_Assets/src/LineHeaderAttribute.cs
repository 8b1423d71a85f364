using System;
using UnityEngine;

//사용법
// [LineHeader("Grid", true, "#ff0000ff", "#ffffff20")] 대문자 유무(default : false 소문자), Hex값 컬러 (default : 지정된값)
// public float cellWidth = 256f;
// public float cellHeight = 256f;
[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = true)]
public class LineHeaderAttribute : PropertyAttribute
{
    /// <summary>
    /// AllowMultiple lets several headers stack on one field.
    /// </summary>
    public readonly string Header;
    public readonly bool Upper;
    public readonly string TextColor;
    public readonly string LineColor;

    // 이름 붙은 인자로 주는 색(hexColor = "#..."): 글자색과 선색.
    public string hexColor { get; set; }
    public string hexLineColor { get; set; }

    /// <summary>
    /// Colors are hex strings with alpha in the last two digits, so "#ffffff20" is white at low
    /// opacity.
    /// </summary>
    public LineHeaderAttribute(string header, bool upper = false, string textColor = "#B4B4B499", string lineColor = "#ffffff20")
    {
        Header = header;
        Upper = upper;
        TextColor = textColor;
        LineColor = lineColor;
    }
}
