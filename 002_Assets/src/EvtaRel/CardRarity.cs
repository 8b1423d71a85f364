/*
 * Defines card rarities as ordered values, Common through Legendary, with orders 1 to 5. They
 * convert from their name strings through a TypeConverter and in JSON.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using Newtonsoft.Json;

namespace EvtaRel
{
	public class CardRarityConverter : TypeConverter
	{
		public CardRarityConverter() : base() { }

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof(string);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			return CardRarity.FromRawValue((string)value);
		}
	}

	[TypeConverter(typeof(CardRarityConverter))]
	[JsonConverter(typeof(CustomClassFieldConverter<CardRarity, string>))]
	public class CardRarity : OrderedEnumImpl<CardRarity>
	{
		/// <summary>
		/// For example, (int)CardRarity.Epic gives 4 through the explicit cast below.
		/// </summary>
		public static readonly CardRarity Common = new CardRarity("Common", 1);
		public static readonly CardRarity Uncommon = new CardRarity("Uncommon", 2);
		public static readonly CardRarity Rare = new CardRarity("Rare", 3);
		public static readonly CardRarity Epic = new CardRarity("Epic", 4);
		public static readonly CardRarity Legendary = new CardRarity("Legendary", 5);

		/// <summary>
		/// 희귀도의 순서 값 (Common 1 ~ Legendary 5): 카드 정렬의 별 수 등에 씁니다.
		/// </summary>
		public static explicit operator int(CardRarity rarity) { return rarity.Order; }

		private CardRarity(string name, int order) : base(name, order) { }

		/// <summary>
		/// This constructor gives order 0, below every declared rarity; none of the five fields
		/// uses it.
		/// </summary>
		private CardRarity(string name) : base(name, 0) { }
	}
}
