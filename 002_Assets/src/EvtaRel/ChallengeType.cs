/*
 * Declares the single challenge type Advanced, created in the static constructor and stored as a
 * string in JSON.
 */
using Newtonsoft.Json;
namespace EvtaRel
{
	[JsonConverter(typeof(CustomClassFieldConverter<ChallengeType, string>))]
	public class ChallengeType : EnumImpl<ChallengeType>
	{
		public static readonly ChallengeType Advanced;

		static ChallengeType()
		{
			Advanced = new ChallengeType("Advanced");
		}

		private ChallengeType(string name) : base(name) { }
	}
}
