/*
 * Builds a wave where the player wins through a FieldCharacterCount objective and loses once
 * MissionTurnCount wave turns have elapsed. That is the reverse of the maintain missions, where
 * elapsed turns mean success. SetStagePlan sets EndSide, fills the objectives, then queues a
 * StartWave script with them.
 */
using System.Collections.Generic;
using System.Text;
using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Duel.Action;
using EvtaRel.Duel.Objective;
using EvtaRel.Duel.Scenario;
using EvtaRel.Duel.Execution;

namespace ClientMV.StageFactory
{
	public class SummonCharacterMission : InstructionFactoryBase
	{
		public SummonCharacterMission()
		{
			EndPhase = Phase.TurnBeginPhase;
		}

		public override void SetObjective(PlayerNo player, PlayerNo enemy)
		{
			// Both values are needed. If either is null, the error is logged and the objective
			// lists keep their previous contents.
			if (Data.Objective.MissionTurnCount == null || Data.Objective.MissionClearValue == null)
			{
				Melvezo.Trace.Error("Invalid Json Data " + ToString());
				return;
			}
			string missionSuccessText = TranslateMissionSuccessText();
			string missionFailedText = TranslateMissionFailedText();
			ObjectiveToWin = new List<IObjective>();
			ObjectiveToLose = new List<IObjective>();
			// The clear value is passed unchanged here, unlike the maintain missions, which
			// subtract one.
			ObjectiveToWin.Add(new FieldCharacterCount(player, missionSuccessText, Data.Objective.MissionClearValue.Value));
			ObjectiveToLose.Add(new WaveTurnElapsed(missionFailedText, Data.Objective.MissionTurnCount.Value, IsFirstWave));
		}

		public override void SetStagePlan(PlayerNo player, PlayerNo enemy)
		{
			EndSide = player;
			SetObjective(player, enemy);
			StringBuilder waveMessage = new StringBuilder();
			// MissionMessage always gets true here, whatever the clear value.
			waveMessage.Append(MissionMessage(true));
			StartWave firstWave = new StartWave(Data.WaveNumber, waveMessage.ToString(), WaveMessage,
				ObjectiveToWin, ObjectiveToLose, enemy, Data.WaveDeck);
			WaveInstruction.AddAction(new AddExecutionScript(player, firstWave));
		}
	}
}
