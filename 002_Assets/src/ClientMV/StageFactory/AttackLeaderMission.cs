/*
 * Builds the leader-attack family of missions, choosing the win objective from Data.Objective.Type
 * and always adding a turn-limit loss objective. SetStagePlan sets the player as EndSide, calls
 * SetObjective, then builds the mission message and queues a StartWave script on the player side.
 * For DefeatLeader, SetObjective also queues a SetLeaderMaxHp script on WaveInstruction before
 * SetStagePlan adds StartWave.
 */
namespace ClientMV.StageFactory
{
	using System;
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

	public class AttackLeaderMission : InstructionFactoryBase
	{
		public AttackLeaderMission() : base()
		{
			this.EndPhase = Phase.TurnBeginPhase;
		}

		public override void SetObjective(PlayerNo player, PlayerNo enemy)
		{
			// Only AttackLeaderWithValue is validated. Its clear value must be present and between
			// 3 and 12 inclusive; for example, 2 or 13 is logged and the method returns before any
			// objective list is built.
			if (this.Data.Objective.Type == MissionType.AttackLeaderWithValue)
			{
				int? value = Data.Objective.MissionClearValue;
				if (value == null || Data.Objective.MissionClearValue < 3 || Data.Objective.MissionClearValue > 12)
				{
					Trace.Error("Invalid Json Data " + this.ToString());
					return;
				}
			}

			string successMessage = this.TranslateMissionSuccessText();
			string failMessage = this.TranslateMissionFailedText();

			this.ObjectiveToWin = new List<IObjective>();
			this.ObjectiveToLose = new List<IObjective>();

			switch (this.Data.Objective.Type)
			{
				case MissionType.AttackLeader:
					// AttackLeader uses the clear value as the LeaderDamaged amount and falls back
					// to 1 when none is set.
					if (this.Data.Objective.MissionClearValue != null)
					{
						this.ObjectiveToWin.Add(new LeaderDamaged(player, successMessage, this.Data.Objective.MissionClearValue.Value));
					}
					else
					{
						this.ObjectiveToWin.Add(new LeaderDamaged(player, successMessage, 1));
					}
					break;
				case MissionType.AttackLeaderOnce:
					// AttackLeaderOnce always uses 1 and ignores any configured clear value.
					this.ObjectiveToWin.Add(new LeaderDamaged(player, successMessage, 1));
					break;

				case MissionType.AttackLeaderWithValue:
					if(this.Data.Objective.MissionClearValue != null)
					{
						this.ObjectiveToWin.Add(new AllOutAttackCount(player, successMessage, this.Data.Objective.MissionClearValue.Value));
					}
					else
					{
						this.ObjectiveToWin.Add(new AllOutAttackCount(player, successMessage, 1));
					}
					break;
				case MissionType.DefeatLeader:
					// DefeatLeader sets the enemy leader's max HP to the clear value and uses the
					// same number as the damage goal. Without a clear value, no win objective is
					// added for this type.
					if (this.Data.Objective.MissionClearValue != null)
					{
						this.ObjectiveToWin.Add(new LeaderDamaged(player, successMessage, this.Data.Objective.MissionClearValue.Value));
						this.WaveInstruction.AddAction(
							new AddExecutionScript(player, new SetLeaderMaxHp(enemy, this.Data.Objective.MissionClearValue.Value, false))
						);
					}
					break;
			}

			// When no turn count is configured, the limit defaults to 100 wave turns.
			if(this.Data.Objective.MissionTurnCount != null)
			{
				this.ObjectiveToLose.Add(new WaveTurnElapsed(failMessage, this.Data.Objective.MissionTurnCount.Value, this.IsFirstWave));
			}
			else
			{
				this.ObjectiveToLose.Add(new WaveTurnElapsed(failMessage, 100, this.IsFirstWave));
			}
		}

		public override void SetStagePlan(PlayerNo player, PlayerNo enemy)
		{
			this.EndSide = player;
			this.SetObjective(player, enemy);
			var message = new StringBuilder();

			if(this.Data.Objective.MissionTurnCount != null)
			{
				// Inside this branch the first argument is always false, and the turn count is
				// passed as an extra argument for the message.
				message.Append(this.MissionMessage(this.Data.Objective.MissionTurnCount == null, this.Data.Objective.MissionTurnCount));
			}
			else
			{
				// Here the first argument is always true, and no turn count is passed.
				message.Append(this.MissionMessage(this.Data.Objective.MissionTurnCount == null));
			}

			var startWave = new StartWave(this.Data.WaveNumber, message.ToString(), this.WaveMessage, this.ObjectiveToWin, this.ObjectiveToLose, enemy, this.Data.WaveDeck);
			this.WaveInstruction.AddAction(new AddExecutionScript(player, startWave));
		}
	}
}
