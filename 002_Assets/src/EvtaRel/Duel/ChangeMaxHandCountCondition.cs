/*
 * Overrides a player's hand size after drawing for as long as the condition exists. Adding it
 * queues SetMaxHandAfterDraw with TargetCount, and removing it queues the same execution with
 * OriginalCount. Both the target and the restore value are fixed at construction.
 * ProcessRemoveTriggerCondition queues the deletion of the condition.
 */
using System.Collections.Generic;
using EvtaRel.Duel.Execution;
using Newtonsoft.Json;

namespace EvtaRel.Duel
{
	/// <summary>
	/// ドロー後の手札数を変化させるコンディション
	/// </summary>
	public class ChangeMaxHandCountCondition : Condition
	{	
		/// <summary>
		/// 変化後の値
		/// </summary>
		[JsonProperty]
		public readonly int TargetCount;
		
		/// <summary>
		/// 変化前の値
		/// </summary>
		[JsonProperty]
		public readonly int OriginalCount;
		
		/// <summary>
		/// 完成形のコンストラクタ
		/// </summary>
		[JsonConstructor]
		public ChangeMaxHandCountCondition(int sourceCardId, int conditionId, int targetCount, int originalCount)
			: base(sourceCardId, conditionId, null)
		{
			this.TargetCount   = targetCount;
			// OriginalCount comes from whoever builds the condition and is not read from the duel
			// here. Removal restores exactly this stored number, even if the limit was changed by
			// something else in between.
			this.OriginalCount = originalCount;
		}

		/// <summary>
		/// コンディション追加時の処理
		/// </summary>
		public override List<IExecution> ProcessAddCondition(Duel duel, int id)
		{
			var execute = new List<IExecution>();
			// The player is looked up when the method is called. If control of the card changes
			// before removal, the restore at removal goes to the new controller.
			PlayerNo player = duel.GetController(id);
			execute.Add(new SetMaxHandAfterDraw(player, TargetCount));
			return execute;
		}
		
		/// <summary>
		/// コンディション消滅時の処理
		/// </summary>
		public override List<IExecution> ProcessRemoveCondition(Duel duel, int id)
		{
			var execute = new List<IExecution>();
			PlayerNo player = duel.GetController(id);
			execute.Add(new SetMaxHandAfterDraw(player, OriginalCount));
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
        
		public override object Clone()
			=> new ChangeMaxHandCountCondition(SourceCardId, ConditionId, TargetCount, OriginalCount);
	}
}
