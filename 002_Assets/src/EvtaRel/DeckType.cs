/*
 * The fixed set of deck kinds, built on EnumImpl. It is stored in Json as a string through
 * CustomClassFieldConverter.
 */
using Newtonsoft.Json;

namespace EvtaRel
{
	// 덱 종류 (SpecificDeckRow 의 키). 값은 ClientMV.DeckEditor.DeckType 과 같은 이름입니다.
	[JsonConverter(typeof(CustomClassFieldConverter<DeckType, string>))]
	public class DeckType : EnumImpl<DeckType>
	{
		public static readonly DeckType Default = new DeckType("Default");
		public static readonly DeckType Laboratory_Arena = new DeckType("Laboratory_Arena");
		public static readonly DeckType Blitz = new DeckType("Blitz");
		public static readonly DeckType Elimination = new DeckType("Elimination");
		public static readonly DeckType Lab = new DeckType("Lab");

		/// <summary>
		/// The constructor is private, so a new deck kind is added as another static field here.
		/// </summary>
		private DeckType(string name) : base(name) { }
	}
}
