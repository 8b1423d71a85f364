/*
 * Action allowed only when IsDebugUsable. It builds one StartWave execution in the constructor,
 * and each Process call returns that same instance in a new list.
 */
using System.Collections.Generic;
using EvtaRel.Duel.Execution;
using EvtaRel.Duel.Objective;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Action
{
	/// <summary>
	/// 웨이브를 시작하는 스크립트 (StartWave 실행을 냅니다).
	/// </summary>
	public class StartWaveActionScript : DuelActionBase
	{
		/// <summary>
		/// Serialized as a whole, so the wave number, texts, objectives, AI player number and wave
		/// deck travel with the action.
		/// </summary>
		[JsonProperty]
		public readonly StartWave StartWave;

		public StartWaveActionScript(PlayerNo playerNo, Wave.Number waveNumber, string missionText, string stageNumberText,
			List<IObjective> objectiveToWin, List<IObjective> objectiveToLose, PlayerNo aiPlayerNo, List<WaveDeckData> waveDeck)
			: base(playerNo)
		{
			StartWave = new StartWave(waveNumber, missionText, stageNumberText, objectiveToWin, objectiveToLose, aiPlayerNo, waveDeck);
		}

		public override bool Validate(Duel duel)
		{
			return duel.IsDebugUsable;
		}

		public override List<IExecution> Process(Duel duel)
		{
			var executions = new List<IExecution>();
			executions.Add(StartWave);
			return executions;
		}
	}
}
