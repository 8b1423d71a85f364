/*
 * Builds a wave mission where the player wins by clearing the enemy's characters from the field
 * and loses once a configured number of wave turns has passed. SetStagePlan first calls
 * SetObjective to fill the win and lose lists, then wraps them and the mission message in a
 * StartWave script queued on WaveInstruction.
 */
namespace ClientMV.StageFactory
{
	using System.Collections.Generic;
	using System.Linq;
	using System.Text;
	using ClientMV.Data;
	using CsvHelper;
	using EvtaRel;
	using EvtaRel.Duel;
	using EvtaRel.Duel.Action;
	using EvtaRel.Duel.Execution;
	using EvtaRel.Duel.Objective;
	using Melvezo;

	/// <summary>
	/// 적을 전부 클리어해라, 단 N턴 이내에
	/// </summary>
	public class AllClearEnemyMission : InstructionFactoryBase
	{
		public AllClearEnemyMission() : base()
		{
			this.EndPhase = Phase.TurnBeginPhase;
		}

		public override void SetObjective(PlayerNo player, PlayerNo enemy)
		{
			int? turnCountMaybe = Data.Objective.MissionTurnCount;
			// Without a turn count, the method logs and returns before the objective lists are
			// recreated, so SetStagePlan then passes on whatever the lists already held.
			if (turnCountMaybe == null)
			{
				Trace.Error("Invalid Json Data " + this.ToString());
				return;
			}

			string successMessage = this.TranslateMissionSuccessText();
			string failMessage = this.TranslateMissionFailedText();

			this.ObjectiveToWin = new List<IObjective>();
			this.ObjectiveToLose = new List<IObjective>();

			// Zero is the count threshold handed to FieldCharacterLessCount for the enemy side.
			this.ObjectiveToWin.Add(new FieldCharacterLessCount(enemy, successMessage, 0));
			this.ObjectiveToLose.Add(new WaveTurnElapsed(failMessage, this.Data.Objective.MissionTurnCount.Value, this.IsFirstWave));
		}
		public override void SetStagePlan(PlayerNo player, PlayerNo enemy)
		{
			this.SetObjective(player, enemy);

			var message = new StringBuilder();
			message.Append(this.MissionMessage(true));

			var startWave = new StartWave(this.Data.WaveNumber, message.ToString(), this.WaveMessage, this.ObjectiveToWin, this.ObjectiveToLose, enemy, this.Data.WaveDeck);
			// This mission registers the StartWave script on the enemy side, while the other
			// missions use the player side.
			WaveInstruction.AddAction(new AddExecutionScript(enemy, startWave));
		}
	}
}
