/*
 * Duel settings for challenge matches that carry both players' tier and score for JSON; the stage
 * id is always passed to the base as zero.
 */
using Newtonsoft.Json;

namespace ClientMV.DuelScene
{
	public class ChallengeDuelSceneParameter : DuelSceneParameter
	{
		[JsonProperty]
		public TierInfo MyTierInfo;
		[JsonProperty]
		public TierInfo OppTierInfo;

		[JsonConstructor]
		public ChallengeDuelSceneParameter(string myName, string opponentName, TierInfo myTierInfo, TierInfo oppTierInfo)
			: base(myName, opponentName, 0)

		{
			MyTierInfo = myTierInfo;
			OppTierInfo = oppTierInfo;
		}

		public class TierInfo
		{
			public string Tier;
			public int Score;
		}
	}
}
