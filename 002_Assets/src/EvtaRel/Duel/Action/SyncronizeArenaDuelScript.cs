/*
 * A start-of-duel action for arena duels that applies penalty values after the normal start.
 * Process first adds the StartDuel executions. It then sets Player1's leader max HP, the acting
 * player's resource count, and that player's AI penalty.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using EvtaRel.Duel.Execution;

namespace EvtaRel.Duel.Action
{
	public class SyncronizeArenaDuelScript : DuelActionStartDuel
	{
        [JsonProperty]
        private readonly int leaderHP;
        [JsonProperty]
        private readonly int aiResouceCount;
        [JsonProperty]
        private readonly int aiStatPanelty;
        [JsonProperty]
        private readonly List<CardDesc> deck;

		public SyncronizeArenaDuelScript(PlayerNo playerNo, int hp, int resourceCount, int statPanelty, List<CardDesc> deck) : base(playerNo)
		{
            this.leaderHP = hp;
            this.aiResouceCount = resourceCount;
            this.aiStatPanelty = statPanelty;
            this.deck = deck;
		}

		public override bool Validate(Duel duel)
		{
            // Rejects every duel type other than Arena.
            if(duel.DuelType == DuelParameter.DuelType.Arena)
            {
			    return true;
            }
            return false;
		}

		public override List<IExecution> Process(Duel duel)
		{
			List<IExecution> execution = new List<IExecution>();
    		execution.AddRange(StartDuel(duel));
			// Leader HP always goes to PlayerNo.Player1, whatever playerNo is, while the next two
			// settings go to playerNo.
			execution.Add(new SetLeaderMaxHp(PlayerNo.Player1, leaderHP, false));
			execution.Add(new SetPlayerResourceCount(playerNo, aiResouceCount, aiResouceCount, -1, true));
			execution.Add(new SetAIPanelty(playerNo, aiStatPanelty));	
			return execution; 
		}
	}
}
