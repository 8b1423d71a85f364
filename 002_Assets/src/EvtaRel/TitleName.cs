/*
 * Defines TitleName, a string-valued enumeration with no declared values, and a TypeConverter from
 * string.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using Newtonsoft.Json;

namespace EvtaRel
{
	public class TitleNameConverter : TypeConverter
	{
		public TitleNameConverter() : base() { }

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof(string);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			return TitleName.FromRawValue((string)value);
		}
	}

	[TypeConverter(typeof(TitleNameConverter))]
	[JsonConverter(typeof(CustomClassFieldConverter<TitleName, string>))]
	public class TitleName : EnumImpl<TitleName>
	{
		/// <summary>
		/// With no static values, every TitleName comes from FromRawValue, which creates and
		/// registers one per new string.
		/// </summary>
		private TitleName(string name) : base(name) { }
	}
}
