/*
 * Runs the slot-machine mode as a local PvE duel: CreateDuel builds a SlotMachineDuel from the
 * data repositories and a stage battle config, StartDuel draws the hand before queuing the start
 * action, and Finish calls success whatever the result.
 */
using System;
using EvtaRel;
using EvtaRel.Duel;
using static ClientMV.Data.DB;
using EvtaRel.Duel.Action;
using ClientMV.Protocol;
using EvtaRel.Data;

namespace ClientMV
{
	internal class SlotMachinePveModule : PveModule
	{
		public override void CreateDuel(DuelParameter duelParameter)
		{
			BattleConfigData config = BattleConfigFactory.CreateBattleConfig(duelParameter.Type, duelParameter.stageID);

			Duel = new SlotMachineDuel(duelParameter,
				CardDataRepository,
				TriggerDataRepository,
				SynergyDataRepository,
				new CardLevelEnhanceTable(CardLevelEnhanceDataRepository.EnhanceTable),
				new TurnByCosmicFragmentTable(CosmicFragmentDropRatioDataRepository.Table),
				config);
		}

		public override void Finish(PVPResult result, Action success, Action failed)
		{
			success();
		}

		public override void StartDuel()
		{
			InitializeDrawMyHand();

			var startDuel = new SlotMachineStartDuel(Duel.MyPlayerNo);

			AddDuelAction(startDuel);
		}
	}
}
