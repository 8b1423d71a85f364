/*
 * Records incoming damage so that a scaled amount can be dealt back. ProcessAttacked filters by
 * attack type and attacker side, then queues SetReflectionConditionValue with the attacker and the
 * damage. It never changes damage itself. ReflectDamage later computes the return amount from
 * SavedDamage and magnification. ProcessRemoveTriggerCondition queues the condition's own removal.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using EvtaRel.Duel.Execution;

namespace EvtaRel.Duel {
	/// <summary>
	/// 反射フィールド
	/// 条件に応じて対象からダメージを受けるとき、指定倍率のダメージを与える
	/// </summary>
	public class ReflectionCondition : Condition {
		/// <summary>
		/// 反射のトリガータイプ
		/// </summary>
		[JsonProperty]
		private readonly AttackedType reflectType;

		/// <summary>
		/// ダメージ倍率
		/// </summary>
		[JsonProperty]
		private readonly int magnification;

		/// <summary>
		/// 反射の対象となる攻撃者が属するプレイヤー
		/// </summary>
		[JsonProperty]
		private readonly string targetSide;

		/// <summary>
		/// 反射の対象
		/// </summary>
		[JsonProperty]
		public readonly string ReflectTargetType;

		/// <summary>
		/// 攻撃者のID
		/// </summary>
		[JsonProperty]
		public int? AttackerId { get; set; }

		/// <summary>
		/// ダメージを受けた時の値
		/// </summary>
		[JsonProperty]
		public int SavedDamage { get; set; }
		
		[JsonConstructor]
		public ReflectionCondition(int sourceCardId, int conditionId, AttackedType reflectType, int magnification, string targetSide, string reflectTargetType,
			int? attackerId = null, int savedDamage = 0) : base(sourceCardId, conditionId, null) {
			this.reflectType = reflectType;
			this.magnification = magnification;
			this.targetSide = targetSide;
			this.ReflectTargetType = reflectTargetType;
			this.AttackerId = attackerId;
			// AttackerId and SavedDamage default to empty and zero, and they are passed back in by
			// Clone and deserialization.
			this.SavedDamage = savedDamage;
		}

		/// <summary>
		/// 対象が攻撃を受けた時の処理
		/// </summary>
		public override List<IExecution> ProcessAttacked(Duel duel, int id, int? attackerId, AttackedType attackedType, ref int damage) {
			List<IExecution> executionList = new List<IExecution>();
			// Only the configured attack type is recorded, and any other type yields an empty
			// list.
			if (attackedType != reflectType) {
				return executionList;
			}

			bool isTargetSideMet = true;
			// The side check is skipped, and the attack counts, when there is no attacker or
			// targetSide is "Both".
			if (attackerId != null && this.targetSide != "Both") {
				// 攻撃者が特定のプレイヤに限られている場合
				PlayerNo player = duel.GetController(this.SourceCardId);
				// "My" means that controller. Any other string besides "Both" means the opposing
				// player.
				PlayerNo targetSide = this.targetSide == "My" ? player : player.GetOppositePlayerNo();
				PlayerNo attackerSide = duel.GetController(attackerId.Value);
				if (targetSide != attackerSide) {
					isTargetSideMet = false;
				}
			}
			if (isTargetSideMet) {
				// 反射条件に当てはまった場合は攻撃者と受けたダメージを記録する
				int originalDamage = damage;
				// damage is read but not assigned, so the caller's value is unchanged, and a null
				// attackerId is recorded as is.
				executionList.Add(new SetReflectionConditionValue(id, this.ConditionId, attackerId, originalDamage));
			}
			return executionList;
		}
		
		/// <summary>
		/// 与えるダメージ
		/// </summary>
		public int ReflectDamage() {
			// magnification is a percentage, and the int product is formed before scaling by 0.01
			// as a decimal. For example, 150 damage at 50 gives 75, and 7 damage at 30 gives 2.1,
			// which floors to 2.
			return (int) Math.Floor (this.SavedDamage * this.magnification * 0.01M);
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
		/// All six fields, including the recorded attacker and damage, are copied.
		/// </summary>
		public override object Clone()
			=> new ReflectionCondition(SourceCardId, ConditionId, reflectType, magnification, targetSide,
				ReflectTargetType, AttackerId, SavedDamage);
	}
}
