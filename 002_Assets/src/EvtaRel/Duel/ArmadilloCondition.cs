/*
 * Cancels battle damage to the card it is attached to and ties that to a trigger: adding the
 * condition queues a trigger execution with status Add, and each battle hit zeroes the damage and
 * queues the same trigger with status Activate. When the engine calls
 * ProcessRemoveTriggerCondition, the condition queues its own removal. The damage change happens
 * at once through the ref parameter, while everything else is returned as executions for the
 * caller to run.
 */
using EvtaRel.Duel.Execution;
using System.Collections.Generic;

namespace EvtaRel.Duel {
	/// <summary>
	/// アルマジロ
	///　アルマジロが受けるクリーチャーのダメージを0にする。
	///　この効果が1回発動するごとに、アルマジロを破壊する
	///　</summary>
	public class ArmadilloCondition : Condition {
		public ArmadilloCondition(int sourceCardId, int conditionId) : base(sourceCardId, conditionId, null) {}
	
		/// <summary>
		/// コンディション追加時の処理
		/// </summary>
		public override List<IExecution> ProcessAddCondition(Duel duel, int id) {
			List<IExecution> execute = new List<IExecution>();
			// 常時処理のトリガーを追加
			execute.Add(ConditionFactory.CreateConditionTriggerExecution(duel, SourceCardId, ConditionId, id, ConditionStatus.Add));
			return execute;
		}

		/// <summary>
		/// 対象が攻撃された時の処理
		/// </summary>
		public override List<IExecution> ProcessAttacked(Duel duel, int id, int? attackerId, AttackedType attackedType, ref int damage)
		{
			var execute = new List<IExecution>();
			// Only Battle attacks are handled. For any other attack type, damage is left untouched
			// and the returned list is empty. Because damage is passed by ref, the zero set below
			// is the value the caller goes on with.
			if (attackedType != AttackedType.Battle)
				return execute;
			// ダメージを0にする。
			damage = 0;
			// 常時処理を発動する。
			execute.Add(ConditionFactory.CreateConditionTriggerExecution(duel, SourceCardId, ConditionId, id,
				ConditionStatus.Activate));

			return execute;
		}	

		/// <summary>
		/// 常時処理の発動後の処理
		/// </summary>
		public override List<IExecution> ProcessRemoveTriggerCondition(Duel duel, int id)
		{
			List<IExecution> execute = new List<IExecution>();
			// コンディションの削除
			execute.AddRange(ConditionFactory.CreateRemoveConditionExecution(duel, id, this));
			return execute;
		}
		
		/// <summary>
		/// No state beyond the two ids is held, so they are enough to build a copy.
		/// </summary>
		public override object Clone()
			=> new ArmadilloCondition(SourceCardId, ConditionId);
	}
}
