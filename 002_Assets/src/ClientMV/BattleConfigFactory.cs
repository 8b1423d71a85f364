/*
 * Picks the battle config for a duel type from the shared data repository, or null when the
 * UseBattleConfig setting is off or no entry matches.
 */
using EvtaRel.Data;
using EvtaRel.Duel;
using Melvezo;

namespace ClientMV
{
    public static class BattleConfigFactory
    {
		public static BattleConfigData CreateBattleConfig(DuelType duelType, int stageId = 0)
		{
			var useBattleConfig = GameSystem.Config.GetBool("UseBattleConfig");
			string battleConfigType = duelType.ToString();

			// Trial stages are split by id: stageId 300004 or above gives "TrialB" and 300003
			// gives "TrialA". Every other duel type uses its enum name.
			if (duelType == DuelType.Trial)
				battleConfigType = stageId >= 300004 ? "TrialB" : "TrialA";			
			
            if (useBattleConfig == false)
            {
                return null;
            }

			if (!ClientMV.Data.DB.BattleConfigDataRepository.BattleConfigData.ContainsKey(battleConfigType))
			{
				return null;
			}

			return ClientMV.Data.DB.BattleConfigDataRepository.BattleConfigData[battleConfigType];
		}
    }
}
