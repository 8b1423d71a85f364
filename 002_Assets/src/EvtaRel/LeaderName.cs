/*
 * Lets a LeaderName be built from a string, both through a TypeConverter and through the JSON
 * converter attribute, without limiting it to a predefined list.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using Newtonsoft.Json;

namespace EvtaRel
{
	public class LeaderNameConverter : TypeConverter
	{
		public LeaderNameConverter() : base() { }

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof(string);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			return LeaderName.Get_Internal((string)value);
		}
	}

	[TypeConverter(typeof(LeaderNameConverter))]
	[JsonConverter(typeof(CustomClassFieldConverter<LeaderName, string>))]
	public class LeaderName : EnumImpl<LeaderName>
	{
		private LeaderName(string name) : base(name) { }

		public static LeaderName Get_Internal(string strValue)
		{
			// A known name returns the existing instance, and any other string gets a new
			// LeaderName with that name.
			if (HasValue(strValue))
			{
				return FromRawValue(strValue);
			}
			return new LeaderName(strValue);
		}
	}
}
