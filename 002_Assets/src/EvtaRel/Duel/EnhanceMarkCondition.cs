/*
 * Base for conditions that put a stat mark on a character. ChangeEnhanceStatus turns a proposed
 * stat change into executions only when its sign matches the condition's direction. If so, it also
 * queues an execution for the linked area condition when one is configured. The attack and HP
 * subclasses differ only in type and in Clone.
 */
using System.Collections.Generic;
using EvtaRel.Duel.Execution;
using Newtonsoft.Json;

namespace EvtaRel.Duel
{
	/// <summary>
	/// 強化マークを付与するコンディションの基底クラス
	/// </summary>
	public abstract class EnhanceMarkCondition : Condition
	{
		/// <summary>
		/// この強化マークが失われたら処理するコンディションのタグID
		/// </summary>
		[JsonProperty]
		protected readonly int? AreaConditionId;

		/// <summary>
		/// 値プラス状態(増減)
		/// </summary>
		[JsonProperty]
		protected readonly bool IsIncrease;

		protected EnhanceMarkCondition(int sourceCardId, int conditionId, int? areaConditionId,
			bool isIncrease, int? changeValue = null) : base(sourceCardId, conditionId, null)
		{
			AreaConditionId = areaConditionId;
			IsIncrease   = isIncrease;
			// ChangeValue may stay null, and it is settable after construction.
			ChangeValue    = changeValue;
		}

		/// <summary>
		/// ステータスの増減値
		/// </summary>
		[JsonProperty]
		public int? ChangeValue { get; set; }
		
		/// <summary>
		/// ステータスを変化させた時の処理
		/// </summary>
		/// <param name="targetId">コンディションの影響を受けるキャラクターのCardID</param>
		/// <param name="changeValue">増減値</param>
		public List<IExecution> ChangeEnhanceStatus(int targetId, int changeValue)
		{
			var result = new List<IExecution>();
			// && binds tighter than ||, so this reads as (increase and positive) or (decrease and
			// negative). A change of zero never qualifies. Example: IsIncrease=false with
			// changeValue=-2 passes, while changeValue=3 returns an empty list.
			if (IsIncrease && changeValue > 0 ||
			    !IsIncrease && changeValue < 0)
			{
				// 強化マークのエリア/常時処理のコンディションの設定
				if (AreaConditionId != null)
				{
					// When an area condition is set, its execution is queued before the mark
					// value, so the caller runs it first.
					result.Add(
						new SetEnhanceMarkAreaConditionValue(AreaConditionId.Value, SourceCardId, targetId)
					);
				}
				// Queued with the changeValue argument, not the ChangeValue property, which this
				// method leaves unchanged.
				result.Add(
					new SetEnhanceMarkConditionValue(targetId, ConditionId, changeValue)
				);
			}
			// Empty when the direction did not match.
			return result;
		}
	}
	
	/// <summary>
	/// キャラのスタッツ「攻撃力」を増減させるコンディション
	/// </summary>
	public class AttackEnhanceMarkCondition : EnhanceMarkCondition
	{
		[JsonConstructor]
		public AttackEnhanceMarkCondition(int sourceCardId, int conditionId, int? areaConditionId, bool isIncrease,
			int? changeValue = null)
			: base(sourceCardId, conditionId, areaConditionId, isIncrease, changeValue)
		{
		}

		public override object Clone()
			=> new AttackEnhanceMarkCondition(SourceCardId, ConditionId, AreaConditionId, IsIncrease, ChangeValue);
	}

	/// <summary>
	/// キャラのスタッツ「HP」を増減させるコンディション
	/// </summary>
	public class HpEnhanceMarkCondition : EnhanceMarkCondition
	{
		[JsonConstructor]
		public HpEnhanceMarkCondition(int sourceCardId, int conditionId, int? areaConditionId, bool isIncrease,
			int? changeValue = null)
			: base(sourceCardId, conditionId, areaConditionId, isIncrease, changeValue)
		{
		}

		public override object Clone()
			=> new HpEnhanceMarkCondition(SourceCardId, ConditionId, AreaConditionId, IsIncrease, ChangeValue);
	}
}
