/*
 * Factory for a campaign mission wave that ends at TurnBeginPhase on the player's side and has
 * empty win and lose objective lists. SetStagePlan expects SetBase to have supplied Data and
 * WaveInstruction, and it reads WaveMessage, which SetCondition fills.
 */
using ClientMV;
using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Duel.Action;
using EvtaRel.Duel.Objective;
using EvtaRel.Duel.Scenario.Condition;
using System.Collections.Generic;

namespace ClientMV.StageFactory
{
	public class CampaignMission : InstructionFactoryBase
	{
		public CampaignMission()
		{
			EndPhase = Phase.TurnBeginPhase;
		}

		public override void SetObjective(PlayerNo player, PlayerNo enemy)
		{
			ObjectiveToWin = new List<IObjective>();
			ObjectiveToLose = new List<IObjective>();
		}

		public override void SetStagePlan(PlayerNo player, PlayerNo enemy)
		{
			EndSide = player;
			SetObjective(player, enemy);
			WaveInstruction.AddAction(new StartWaveActionScript(
				player,
				Data.WaveNumber,
				string.Empty,
				WaveMessage,
				ObjectiveToWin,
				ObjectiveToLose,
				enemy,
				Data.WaveDeck)
				);
		}
	}
}
