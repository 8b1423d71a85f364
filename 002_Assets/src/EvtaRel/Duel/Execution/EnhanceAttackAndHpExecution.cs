/*
 * Applies one combined attack and HP change to the character with CardId, and does nothing if that
 * character is not on the battlefield.
 */
using System;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    /// <summary>
    /// 캐릭터의 공격력과 HP(최대 HP 도 함께)를 한 번에 바꾼다. 공격력은 0, 최대 HP 는 1 아래로 내려가지 않는다.
    /// </summary>
    public class EnhanceAttackAndHpExecution : ExecutionBase
    {
        [JsonProperty]
        public readonly int CardId;

        [JsonProperty]
        public readonly int AttackEnhance;

        [JsonProperty]
        public readonly int HpEnhance;

        [JsonConstructor]
        public EnhanceAttackAndHpExecution(int cardId, int attackEnhance, int hpEnhance)
        {
            this.CardId = cardId;
            this.AttackEnhance = attackEnhance;
            this.HpEnhance = hpEnhance;
        }

        public override void Execute(Duel duel)
        {
            var character = duel.Battlefield.FindCharacter(CardId);
            if (character == null)
            {
                return;
            }
            // Attack is floored at 0, so attack 2 with AttackEnhance -5 becomes 0.
            character.SetAttack(Math.Max(0, character.GetAttack() + AttackEnhance));
            // Max HP moves by HpEnhance but never below 1, and current HP moves by the same
            // amount, capped at the new max with no floor here; e.g. 4/5 with +3 gives 7/8.
            var maxHp = Math.Max(1, character.MaxHP + HpEnhance);
            var hp = Math.Min(maxHp, character.GetHp() + HpEnhance);
            character.SetMaxHp(maxHp);
            character.SetHP(hp);
        }
    }
}
