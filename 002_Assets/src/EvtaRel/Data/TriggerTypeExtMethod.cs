/*
 * Classifies TriggerType values and picks trigger types by duel type. The Is methods are extension
 * methods on TriggerType. The two Get methods take a DuelType and map the five Blitz duel types to
 * the Blitz variants of the enter-the-battlefield and event-card triggers. Every other duel type,
 * including any value not listed, gets the normal variant.
 */
using EvtaRel.Duel;

namespace EvtaRel.Data
{
	public static class TriggerTypeExtMethod
	{
		public static bool IsBlitzType(this TriggerType triggerType)
		{
			return (triggerType == TriggerType.BlitzEnterTheBattlefield || triggerType == TriggerType.BlitzEventCard);
		}

		public static bool IsLeaderType(this TriggerType triggerType)
		{
			// Stage leader triggers count as leader triggers too, so any change to
			// IsStageLeaderType also changes this result.
			return (IsStageLeaderType(triggerType)
			|| triggerType == TriggerType.LeaderSkillOnMyTurnStart
			|| triggerType == TriggerType.LeaderSkillOnOpponentTurnStart
			|| triggerType == TriggerType.LeaderSkillRecruitCharacter
			|| triggerType == TriggerType.LeaderSkillAfterUseCard
			|| triggerType == TriggerType.LeaderSkillBeforeUseActionCard
			|| triggerType == TriggerType.LeaderSkillAfterKnockout
			|| triggerType == TriggerType.LeaderSkillAfterBattleLineAttack
			|| triggerType == TriggerType.LeaderSkillAfterMove);
		}

		public static bool IsStageLeaderType(this TriggerType triggerType)
		{
			return (triggerType == TriggerType.StageLeaderSkillOnMyTurnStart
			|| triggerType == TriggerType.StageLeaderSkillOnOpponentTurnStart);
		}

		/// <summary>
		/// This takes no this parameter, unlike the Is methods, so callers invoke it through the
		/// class name.
		/// </summary>
		public static TriggerType GetEtbTriggerType(EvtaRel.Duel.DuelType duelType)
		{
			switch(duelType)
			{
				case EvtaRel.Duel.DuelType.BlitzPVE:
				case EvtaRel.Duel.DuelType.BlitzServerPVE:
				case EvtaRel.Duel.DuelType.BlitzPVP:
				case DuelType.BlitzChallenge:
				case DuelType.BlitzTrial:
					return TriggerType.BlitzEnterTheBattlefield;
				// These cases share the default label, so a DuelType added later lands here unless
				// it is also added to the Blitz group above.
				case DuelType.RandomPVP:
				case DuelType.RankingPVP:
				case DuelType.PVE:
				case DuelType.ServerPVE:
				case DuelType.SpecialMission:
				case DuelType.CampaignStage:
				case DuelType.OriginalStory:
				case DuelType.Trial:
				case DuelType.Challenge:
				case DuelType.Roguelike:
				case DuelType.RankingPVE:
				case EvtaRel.Duel.DuelType.Replay:
				case EvtaRel.Duel.DuelType.Infinity:
				case DuelType.Elimination:
				case DuelType.SakaarArena:
				default:
					return TriggerType.EnterTheBattlefield;
			}
		}

		/// <summary>
		/// The duel types are grouped exactly as in GetEtbTriggerType, and the two switches must be
		/// kept in step.
		/// </summary>
		public static TriggerType GetTriggerEventCardType(EvtaRel.Duel.DuelType duelType)
		{
			switch(duelType)
			{
				case EvtaRel.Duel.DuelType.BlitzPVE:
				case EvtaRel.Duel.DuelType.BlitzServerPVE:
				case EvtaRel.Duel.DuelType.BlitzPVP:
				case DuelType.BlitzChallenge:
				case DuelType.BlitzTrial:
					return TriggerType.BlitzEventCard;
				case DuelType.RandomPVP:
				case DuelType.RankingPVP:
				case DuelType.PVE:
				case DuelType.ServerPVE:
				case DuelType.SpecialMission:
				case DuelType.CampaignStage:
				case DuelType.OriginalStory:
				case DuelType.Trial:
				case DuelType.Challenge:
				case DuelType.Roguelike:
				case DuelType.RankingPVE:
				case EvtaRel.Duel.DuelType.Replay:
				case EvtaRel.Duel.DuelType.Infinity:
				case DuelType.Elimination:
				case DuelType.SakaarArena:
				default:
					return TriggerType.EventCard;
			}
		}
	}
}
