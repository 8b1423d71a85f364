/*
 * Holds a list of players for the targeting-block rule and drives its trigger through the
 * condition lifecycle. Add and Recover both queue the trigger with status Add. Remove queues it
 * with status Remove, pausing it rather than deleting it. ProcessRemoveTriggerCondition queues
 * deletion of the condition itself. Within this class, the list is only stored, serialized and
 * copied.
 */
using System.Collections.Generic;
using EvtaRel.Duel.Execution;
using Newtonsoft.Json;

namespace EvtaRel.Duel
{
	/// <summary>
	/// 特定プレイヤーもしくは自分以外に対象にできなくするコンディション
	/// </summary>
	public class BlockActionTarget : Condition
	{
		/// <summary>
		/// 対象にできないプレイヤー
		/// </summary>
		[JsonProperty] 
		public readonly List<PlayerNo> BlockPlayerList;

		public BlockActionTarget(int sourceCardId, int conditionId, List<PlayerNo> blockPlayerList)
			: base(sourceCardId, conditionId, null)
		{
			// The caller's list reference is stored as given, not copied.
			BlockPlayerList = blockPlayerList;
		}
		
		/// <summary>
		/// コンディション追加時の処理
		/// </summary>
		public override List<IExecution> ProcessAddCondition(Duel duel, int id)
		{
			List<IExecution> execute = new List<IExecution>();
			// 常時処理のトリガーを追加
			execute.Add(ConditionFactory.CreateConditionTriggerExecution(duel, SourceCardId, ConditionId, id, ConditionStatus.Add));
			return execute;
		}

		/// <summary>
		/// コンディション消滅時の処理
		/// </summary>
		public override List<IExecution> ProcessRemoveCondition(Duel duel, int id)
		{
			List<IExecution> execute = new List<IExecution>();
			// 常時処理のトリガーを一時停止
			execute.Add(ConditionFactory.CreateConditionTriggerExecution(duel, SourceCardId, ConditionId, id, ConditionStatus.Remove));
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
		/// コンディション復帰時の処理
		/// </summary>
		public override List<IExecution> ProcessRecoverCondition(Duel duel, int id)
		{
			var execute = new List<IExecution>();
			// 常時処理のトリガーを追加
			execute.Add(ConditionFactory.CreateConditionTriggerExecution(duel, SourceCardId, ConditionId, id, ConditionStatus.Add));
			return execute;
		}
		
		/// <summary>
		/// The same list instance is passed on, so the clone and the original share one list, and
		/// any mutation of it shows in both.
		/// </summary>
		public override object Clone()
			=> new BlockActionTarget(SourceCardId, ConditionId, BlockPlayerList);
	}
}
