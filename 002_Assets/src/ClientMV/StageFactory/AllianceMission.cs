/*
 * Builds a mission where the player must damage the enemy leader through LeaderDamagedWithAlliance
 * while keeping enough of their own listed characters standing, within a turn limit. SetObjective
 * counts the entries in Data.CharactorData that belong to the player and uses that count to size
 * the DefeatAlliance loss condition. SetStagePlan marks the player as EndSide, builds the
 * objectives and queues a StartWave script on the player side.
 */
namespace ClientMV.StageFactory
{
	using System.Collections.Generic;
	using System.Linq;
	using System.Text;
	using ClientMV;
	using ClientMV.Data;
	using ClientMV.StageFactory;
	using CsvHelper;
	using EvtaRel;
	using EvtaRel.Duel;
	using EvtaRel.Duel.Action;
	using EvtaRel.Duel.Execution;
	using EvtaRel.Duel.Objective;
	using Melvezo;

	/// <summary>
	/// 선발대[1명] 이상 SetData 전부 남은 채로 상대 리더를 체력 0으로 만들어라
	/// </summary>
	class AllianceMission : InstructionFactoryBase
	{
		public AllianceMission() : base()
		{

			this.EndPhase = Phase.TurnBeginPhase;
		}

		public override void SetObjective(PlayerNo player, PlayerNo enemy)
		{
			int? turnCountMaybe = Data.Objective.MissionTurnCount;
			// Both a turn count and character data are required, because the character list is
			// iterated below and the turn count is unwrapped with Value.
			if (turnCountMaybe == null || Data.CharactorData == null)
			{
				Trace.Error("Invalid Json Data " + this.ToString());
				return;
			}

			List<string> names = new List<string>();
			List<SlotEnum> slots = new List<SlotEnum>();

			foreach (var c in Data.CharactorData)
			{
				// Entries tagged Unoccupied are counted as the player's side, along with the
				// player's own entries.
				if (c.playerNo == player || c.playerNo == PlayerNo.Unoccupied)
				{
					names.Add(c.Name);
					slots.Add(c.Slot);
				}
			}

			string successMessage = this.TranslateMissionSuccessText();
			string failMessage = this.TranslateMissionFailedText();

			this.ObjectiveToWin = new List<IObjective>();
			this.ObjectiveToLose = new List<IObjective>();

			this.ObjectiveToWin.Add(new LeaderDamagedWithAlliance(player, successMessage));
			this.ObjectiveToLose.Add(new WaveTurnElapsed(failMessage, this.Data.Objective.MissionTurnCount.Value, this.IsFirstWave));
			// With no clear value configured, the player loses after one listed character is
			// defeated.
			int defeatCount = 1;

			if (this.Data.Objective.MissionClearValue != null)
			{
				// The clear value is the number of characters that must remain. For example, 4
				// listed characters and a clear value of 3 give a defeatCount of 1. A clear value
				// equal to or above the list size gives 0 or a negative number, which is passed on
				// unchanged.
				defeatCount = names.Count - this.Data.Objective.MissionClearValue.Value;
			}

			// Unlike the success and fail texts, this format string with its {0} placeholder is
			// passed as a literal and is not translated.
			this.ObjectiveToLose.Add(new DefeatAlliance(player, "기절한 선발대의 수 {0}", defeatCount));
		}

		public override void SetStagePlan(PlayerNo player, PlayerNo enemy)
		{
			this.EndSide = player;
			this.SetObjective(player, enemy);

			var message = new StringBuilder();
			message.Append(this.MissionMessage(true));

			var startWave = new StartWave(this.Data.WaveNumber, message.ToString(), this.WaveMessage, this.ObjectiveToWin, this.ObjectiveToLose, enemy, this.Data.WaveDeck);
			WaveInstruction.AddAction(new AddExecutionScript(player, startWave));
		}
	}
}
