/*
 * Lets CardName convert from strings, and stores it as a string in JSON.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using Newtonsoft.Json;

namespace EvtaRel
{
	public class CardNameConverter : TypeConverter
	{
		public CardNameConverter() : base() { }

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof(string);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			// Unlike the other converters, this goes through Get_Internal, which also accepts
			// names that are not registered values.
			return CardName.Get_Internal((string)value);
		}
	}

	[TypeConverter(typeof(CardNameConverter))]
	[JsonConverter(typeof(CustomClassFieldConverter<CardName, string>))]
	public class CardName : EnumImpl<CardName>
	{
		private CardName(string name) : base(name) { }

		public static CardName Get_Internal(string strValue)
		{
			// A registered name returns the existing value; any other string gets a new CardName
			// wrapping it, so unknown card names still convert.
			if (HasValue(strValue))
			{
				return FromRawValue(strValue);
			}
			return new CardName(strValue);
		}
	}
}
