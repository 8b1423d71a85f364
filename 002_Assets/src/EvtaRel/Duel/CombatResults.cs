/*
 * Result records that carry combat and damage outcomes between the duel logic and its callers.
 * Their values are set through constructors, and several classes mark one constructor with
 * JsonConstructor so Json.NET can rebuild them from serialized data. The two per-slot result
 * classes share the ICombatPerSlotResult shape of attacker, player numbers and slot executions.
 * They differ in whether the defender was a character or the leader. CharacterAttackedResult keeps
 * a mutable IsChecked flag, and DuelCalculatedDamage bundles a resulting HP with any shield
 * executions produced while the damage was simulated.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;

namespace EvtaRel.Duel {
    /// <summary>
    /// キャラクターがアタッカー用カードの効果で被ったダメージの計算結果
    /// </summary>
    public class CharacterAttackedResult {

        [JsonProperty]
        [JsonConverter(typeof(StringEnumConverter))]
        public readonly AttackedType Type;             // 被った効果の種類
        public readonly int? AttackerId;               // 攻撃してきたキャラカードのID（ない場合もあるため、null）
        public readonly int Damage;                    // 与えたダメージ
        public bool IsChecked { get; set; }            // 演出を再生済みかどうか

        [JsonConstructor]
        public CharacterAttackedResult(AttackedType type, int? attackerId, int damage, bool isChecked = false) {
            Type = type;
            AttackerId = attackerId;
            Damage = damage;
            IsChecked = isChecked;
        }
    }

    /// <summary>
    /// 攻撃シミュレーションを行った結果
    /// </summary>
    public class CombatSimulationInfo {
        public readonly int AttackerDamage;            // アタッカー側が与えるダメージ
        public readonly bool IsAttackerDead;           // アタッカー側が死ぬ
        public readonly int DefenderDamage;                      // ディフェンダー側が与えるダメージ
        public readonly bool IsDefenderDead;                    // スロットにいるキャラクターが死ぬ

        /// <summary>
        /// Stores the damage values and death flags as given; nothing here checks that a death flag
        /// agrees with its damage.
        /// </summary>
        public CombatSimulationInfo(int attackerDamage, bool isAttackerDead, int defenderDamage, bool isDefenderDead) {
            AttackerDamage = attackerDamage;
            IsAttackerDead = isAttackerDead;
            DefenderDamage = defenderDamage;
            IsDefenderDead = isDefenderDead;
        }
    }

    /// <summary>
    /// リーダーが戦闘した時の結果
    /// </summary>
    public class CombatLeaderResult {
        public readonly int Damage;                     // ダメージ
        public readonly int HpRemains;                  // 残りHP

        [JsonConstructor]
        public CombatLeaderResult(int damage, int hpRemains) {
            Damage = damage;
            HpRemains = hpRemains;
        }
    }

    /// <summary>
    /// アタッカーがキャラカードを攻撃した時の結果
    /// </summary>
    public class CombatPerSlotCharacterResult : ICombatPerSlotResult {
        public readonly CombatCharacterResult Defender;

        [JsonConstructor]
        public CombatPerSlotCharacterResult(List<EvtaRel.Duel.Execution.IExecution> slotExecutions, PlayerNo attackerPlayerNo, PlayerNo defenderPlayerNo, CombatCharacterResult attacker, CombatCharacterResult defender) {
            SlotExecutions = slotExecutions;
            AttackerPlayerNo = attackerPlayerNo;
            DefenderPlayerNo = defenderPlayerNo;
            Attacker = attacker;
            Defender = defender;
        }

        /// <summary>
        /// The setters are private, so these interface members are fixed once the constructor has
        /// run.
        /// </summary>
        public PlayerNo AttackerPlayerNo { get; private set; }
        public PlayerNo DefenderPlayerNo { get; private set; }
        public CombatCharacterResult Attacker { get; private set; }
        public List<EvtaRel.Duel.Execution.IExecution> SlotExecutions { get; private set; }
    }

    /// <summary>
    /// アタッカーがリーダーを攻撃した時の結果
    /// </summary>
    public class CombatPerSlotLeaderResult : ICombatPerSlotResult {
        public readonly CombatLeaderResult LeaderResult;

        [JsonConstructor]
        public CombatPerSlotLeaderResult(PlayerNo attackerPlayerNo, PlayerNo defenderPlayerNo, CombatCharacterResult attacker, CombatLeaderResult leaderResult, List<EvtaRel.Duel.Execution.IExecution> slotExecutions) {
            AttackerPlayerNo = attackerPlayerNo;
            DefenderPlayerNo = defenderPlayerNo;
            Attacker = attacker;
            LeaderResult = leaderResult;
            SlotExecutions = slotExecutions;
        }

        public PlayerNo AttackerPlayerNo { get; private set; }
        public PlayerNo DefenderPlayerNo { get; private set; }
        public CombatCharacterResult Attacker { get; private set; }
        public List<EvtaRel.Duel.Execution.IExecution> SlotExecutions { get; private set; }
    }

    public class DuelCalculatedDamage {
        public readonly int resultHp;
        public readonly int damage;
        // このダメージのシミュレーションによって発生したシールド消滅エフェクトを追加する。
        public readonly List<EvtaRel.Duel.Execution.IExecution> shieldExecutions;

        /// <summary>
        /// Starts with an empty shield list and zero damage, for callers that report only the
        /// resulting HP.
        /// </summary>
        public DuelCalculatedDamage(int resultHp) {
            this.resultHp = resultHp;
            this.shieldExecutions = new List<EvtaRel.Duel.Execution.IExecution>();
            this.damage = 0;
        }
        /// <summary>
        /// Also allocates its own empty shield list, which callers can fill after construction
        /// because the list itself is mutable.
        /// </summary>
        public DuelCalculatedDamage(int resultHp, int damage) {
            this.resultHp = resultHp;
            this.shieldExecutions = new List<EvtaRel.Duel.Execution.IExecution>();
            this.damage = damage;
        }

        [JsonConstructor]
        public DuelCalculatedDamage(int resultHp, List<EvtaRel.Duel.Execution.IExecution> shieldExecutions, int damage) {
            this.resultHp = resultHp;
            this.damage = damage;
            this.shieldExecutions = shieldExecutions;
        }
    }
}
