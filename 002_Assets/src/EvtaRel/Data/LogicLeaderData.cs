/*
 * An immutable record of leader settings read from JSON.
 */
namespace EvtaRel.Data
{
	using Newtonsoft.Json;

	public class LogicLeaderData
	{
		/// <summary>
		/// With no parameterless constructor, Json.NET uses this one and matches JSON keys to
		/// parameter names. The private setters keep the values fixed afterwards.
		/// </summary>
		public LogicLeaderData(string name, string leaderValue1, string leaderValue2, string leaderValue3, bool leaderSkillUsable)
		{
			Name = name;
			LeaderValue1 = leaderValue1;
			LeaderValue2 = leaderValue2;
			LeaderValue3 = leaderValue3;
			LeaderSkillUsable = leaderSkillUsable;
		}

		[JsonProperty]
		public string Name { get; private set; }

		[JsonProperty]
		public string LeaderValue1 { get; private set; }

		[JsonProperty]
		public string LeaderValue2 { get; private set; }

		[JsonProperty]
		public string LeaderValue3 { get; private set; }

		[JsonProperty]
		public bool LeaderSkillUsable { get; private set; }
	}
}
