/*
 * Builds a mission where the player must defeat a given number of a specific enemy character
 * within a turn limit. SetObjective validates the data and fills the win and lose lists.
 * SetStagePlan then resolves the target card's localized name for the mission message and queues a
 * StartWave script on the player side.
 */
namespace ClientMV.StageFactory
{
	using System.Collections.Generic;
	using System.Linq;
	using System.Text;
	using ClientMV.Data;
	using static ClientMV.Data.DB;
	using CsvHelper;
	using EvtaRel;
	using EvtaRel.Duel;
	using EvtaRel.Duel.Action;
	using EvtaRel.Duel.Execution;
	using EvtaRel.Duel.Objective;
	using Melvezo;

	/// <summary>
	/// S 특정 캐릭터 X마리 이상을 처치해라
	/// </summary>
	public class DefeatEnemyMission : InstructionFactoryBase
	{
		public DefeatEnemyMission() : base()
		{
			this.EndPhase = Phase.TurnBeginPhase;
		}

		public override void SetObjective(PlayerNo player, PlayerNo enemy)
		{
			int? turnCountMaybe = Data.Objective.MissionTurnCount;
			// The turn count, the clear value and a non-empty keyword are all required, because
			// each one is unwrapped or used as a lookup key below.
			if (turnCountMaybe == null
				|| Data.Objective.MissionClearValue == null || Data.Objective.MissionClearKeyWord.IsNullOrEmpty())
			{
				Trace.Error("Invalid Json Data " + this.ToString());
				return;
			}

			string successMessage = this.TranslateMissionSuccessText();
			string failMessage = this.TranslateMissionFailedText();

			this.ObjectiveToWin = new List<IObjective>();
			this.ObjectiveToLose = new List<IObjective>();

			// The clear value is the number of kills needed, and the keyword identifies which
			// character must be defeated.
			this.ObjectiveToWin.Add(new DefeatEnemy(player, successMessage, this.Data.Objective.MissionClearValue.Value, this.Data.Objective.MissionClearKeyWord));
			this.ObjectiveToLose.Add(new WaveTurnElapsed(failMessage, this.Data.Objective.MissionTurnCount.Value, this.IsFirstWave));
		}
		public override void SetStagePlan(PlayerNo player, PlayerNo enemy)
		{
			this.SetObjective(player, enemy);

			// The keyword is treated as a card key: its card data gives an alias key, which is
			// translated for display. For example, the translated name fills the target slot of
			// the mission message.
			string keyWord = DB.CardDataRepository.GetCardData(this.Data.Objective.MissionClearKeyWord).currentAliasKey;
			string target = LocalizationDataRepository.TranslateText(keyWord);
			StringBuilder message = new StringBuilder();
			message.Append(this.MissionMessage(true, target));

			var startWave = new StartWave(this.Data.WaveNumber, message.ToString(), this.WaveMessage, this.ObjectiveToWin, this.ObjectiveToLose, enemy, this.Data.WaveDeck);
			WaveInstruction.AddAction(new AddExecutionScript(player, startWave));
		}
	}
}
