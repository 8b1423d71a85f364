/*
 * Defines StageType, a string-valued enumeration with one declared value, and a TypeConverter that
 * turns a string into it through FromRawValue.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using Newtonsoft.Json;

namespace EvtaRel
{
	public class StageTypeConverter : TypeConverter
	{
		public StageTypeConverter() : base() { }

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof(string);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			// Unknown strings still yield a StageType, because FromRawValue registers a new
			// instance for them.
			return StageType.FromRawValue((string)value);
		}
	}

	[TypeConverter(typeof(StageTypeConverter))]
	[JsonConverter(typeof(CustomClassFieldConverter<StageType, string>))]
	public class StageType : EnumImpl<StageType>
	{
		public static readonly StageType Infinity = new StageType("infinity");

		private StageType(string name) : base(name) { }
	}
}
