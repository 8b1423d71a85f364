/*
 * Defines the closed set of money kinds as MoneyType instances, each identified by a raw string.
 * Strings become instances through MoneyTypeConverter, which defers to FromRawValue, and JSON goes
 * through the class-level converter attribute. The private constructor means the static fields
 * below are the only instances.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using Newtonsoft.Json;

namespace EvtaRel
{
	public class MoneyTypeConverter : TypeConverter
	{
		public MoneyTypeConverter() : base() { }

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			// Only strings are accepted, so ConvertFrom can cast value to string directly.
			return sourceType == typeof(string);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			// Unlike LeaderName.Get_Internal, no new instance is created here, and an unknown
			// string yields whatever FromRawValue returns for it.
			return MoneyType.FromRawValue((string)value);
		}
	}

	[TypeConverter(typeof(MoneyTypeConverter))]
	[JsonConverter(typeof(CustomClassFieldConverter<MoneyType, string>))]
	public class MoneyType : EnumImpl<MoneyType>
	{
		public static readonly MoneyType None = new MoneyType("None");
		public static readonly MoneyType Gold = new MoneyType("Gold");
		public static readonly MoneyType Gem = new MoneyType("Gem");
		public static readonly MoneyType SpecialMission = new MoneyType("SpecialMission");
		/// <summary>
		/// The raw string is "Operation", not the field name, so stored or parsed data uses
		/// "Operation" for this entry.
		/// </summary>
		public static readonly MoneyType Trial = new MoneyType("Operation");
		public static readonly MoneyType InstantCompleteTicket = new MoneyType("InstantCompleteTicket");
		public static readonly MoneyType CommonParticle = new MoneyType("CommonParticle");
		public static readonly MoneyType UncommonParticle = new MoneyType("UncommonParticle");
		public static readonly MoneyType RareParticle = new MoneyType("RareParticle");
		public static readonly MoneyType EpicParticle = new MoneyType("EpicParticle");
		public static readonly MoneyType Arena = new MoneyType("Arena");
		public static readonly MoneyType RChallenge = new MoneyType("RChallenge");
		public static readonly MoneyType EntranceTicket1 = new MoneyType("EntranceTicket1");
		public static readonly MoneyType EntranceTicket2 = new MoneyType("EntranceTicket2");
		public static readonly MoneyType EntranceTicket3 = new MoneyType("EntranceTicket3");
		public static readonly MoneyType InfinityEntranceTicket = new MoneyType("InfinityEntranceTicket");
		
		/// <summary>
		/// Eight chest key kinds follow. The first four carry a word after the number in both field
		/// name and raw string, and the last four carry only the number.
		/// </summary>
		public static readonly MoneyType KeyForChest1Hero = new MoneyType("KeyForChest1Hero");
		public static readonly MoneyType KeyForChest2Villain = new MoneyType("KeyForChest2Villain");
		public static readonly MoneyType KeyForChest3Mystic = new MoneyType("KeyForChest3Mystic");
		public static readonly MoneyType KeyForChest4Yggdrasil = new MoneyType("KeyForChest4Yggdrasil");
		public static readonly MoneyType KeyForChest5 = new MoneyType("KeyForChest5");
		public static readonly MoneyType KeyForChest6 = new MoneyType("KeyForChest6");
		public static readonly MoneyType KeyForChest7 = new MoneyType("KeyForChest7");
		public static readonly MoneyType KeyForChest8 = new MoneyType("KeyForChest8");
		

		private MoneyType(string name) : base(name) { }
	}
}
