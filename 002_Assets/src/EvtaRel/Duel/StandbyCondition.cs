/*
 * Marks a character as on standby through SetCharacterStandbyMark. The mark is set to true on add
 * and cleared on removal. On recovery, it is reapplied with the stored StandbyStatus and an extra
 * true argument. During the end-turn begin phase, an active standby is cleared only on its owner's
 * turn. No code here writes StandbyStatus after construction.
 */
using System.Collections.Generic;
using EvtaRel.Duel.Execution;
using Newtonsoft.Json;

namespace EvtaRel.Duel
{
	/// <summary>
	/// 待機状態フラグ
	/// </summary>
	public class StandbyCondition : Condition
	{
		/// <summary>
		/// 待機状態になっているかどうか
		/// </summary>
		[JsonProperty] public bool StandbyStatus { get; set; }

		[JsonConstructor]
		public StandbyCondition(int sourceCardId, int conditionId, bool standbyStatus = true)
			: base(sourceCardId, conditionId, null)
		{
			// Defaults to true when no value is given.
			StandbyStatus = standbyStatus;
		}

		/// <summary>
		/// コンディション追加時の処理
		/// </summary>
		public override List<IExecution> ProcessAddCondition(Duel duel, int id)
		{
			List<IExecution> execute = new List<IExecution>();
			execute.Add(new SetCharacterStandbyMark(id, ConditionId, true));
			return execute;
		}

		/// <summary>
		/// コンディション消滅時の処理
		/// </summary>
		public override List<IExecution> ProcessRemoveCondition(Duel duel, int id)
		{
			List<IExecution> execute = new List<IExecution>();
			execute.Add(new SetCharacterStandbyMark(id, ConditionId, false));
			return execute;
		}
		
		/// <summary>
		/// コンディション復帰時の処理
		/// </summary>
		public override List<IExecution> ProcessRecoverCondition(Duel duel, int id)
		{
			var execute = new List<IExecution>();
			execute.Add(new SetCharacterStandbyMark(id, ConditionId, StandbyStatus, true));
			return execute;
		}

		/// <summary>
		/// ターン終了時の処理
		/// </summary>
		public override List<IExecution> ProcessEndTurnBeginPhase(Duel duel, int id)
		{
			var execute = new List<IExecution>();
			// Once the flag is false there is nothing to clear, so no execution is queued.
			if (!StandbyStatus)
				return execute;
			var card = duel.FindCardDesc(id);
			// Compares the card's Owner, not its controller, with the side whose turn it is. The
			// mark therefore ends on the owner's turn regardless of who controls the card.
			if (duel.TurnSide == card.Owner)
			{
				execute.Add(new SetCharacterStandbyMark(id, ConditionId, false));
			}
			
			return execute;
		}
	
		public override object Clone()
			=> new StandbyCondition(SourceCardId, ConditionId, StandbyStatus);
		
	}
}
