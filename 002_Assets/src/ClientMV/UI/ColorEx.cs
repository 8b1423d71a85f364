using System.Globalization;
using UnityEngine;

namespace ClientMV.UI
{
    /// <summary>
    /// 색 도우미.
    /// </summary>
    public static class ColorEx
    {
        /// <summary>
        /// "AARRGGBB" 16진 문자열(앞의 # 은 빼도 됨)을 색으로 바꿉니다.
        /// </summary>
        public static Color FromARGB(string argb)
        {
            uint value = uint.Parse(argb.TrimStart('#'), NumberStyles.HexNumber);
            return new Color32((byte)(value >> 16), (byte)(value >> 8), (byte)value, (byte)(value >> 24));
        }
    }
}
