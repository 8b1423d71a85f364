/*
 * String-backed enumeration with a single value, Advanced, converted to and from a string in JSON
 * through CustomClassFieldConverter.
 */
using Newtonsoft.Json;
namespace EvtaRel
{
	[JsonConverter(typeof(CustomClassFieldConverter<ArenaType, string>))]
	public class ArenaType : EnumImpl<ArenaType>
	{
		public static readonly ArenaType Advanced;

		static ArenaType()
		{
			Advanced = new ArenaType("Advanced");
		}

		private ArenaType(string name) : base(name) { }
	}
}
