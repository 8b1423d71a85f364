/*
 * Enum-like string value type for key art names that can be built from plain strings, both by
 * TypeConverter lookups and by JSON through CustomClassFieldConverter.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace EvtaRel
{
    public class KeyArtNameConverter : TypeConverter
    {
        public override bool CanConvertFrom(
            ITypeDescriptorContext context, Type sourceType) =>
            sourceType == typeof(string);

        public override object ConvertFrom(
            ITypeDescriptorContext context, CultureInfo culture, object value) =>
            KeyArtName.Get_Internal((string)value);
    }

    [TypeConverter(typeof(KeyArtNameConverter))]
    [Newtonsoft.Json.JsonConverter(typeof(CustomClassFieldConverter<KeyArtName,string>))]
    public class KeyArtName : EnumImpl<KeyArtName>
    {
        private KeyArtName(string name) : base(name)
        {
        }

        public static KeyArtName Get_Internal(string strValue)
        {
            // A known name resolves to its existing instance; any other string still yields a
            // KeyArtName built from that string, so unknown names are not rejected.
            if (HasValue(strValue))
            {
                return FromRawValue(strValue);
            }
            else
            {
                return new KeyArtName(strValue);
            }
        }
    }
}
