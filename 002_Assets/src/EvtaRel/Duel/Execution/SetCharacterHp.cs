/*
 * Three executions write hit-point values onto the character in a card's slot: current HP, base HP
 * and maximum HP. Each finds the slot by card id and returns without change when none exists. The
 * base-HP variant can also reset maximum and current HP to the new base in one step.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    public class SetCharacterHp : ExecutionBase
    {
        [JsonProperty] public readonly int CardId;
        [JsonProperty] public readonly int ResultHp;
        [JsonProperty] public readonly int ModifiedHp;
        [JsonProperty] public bool HasShot = false;
        [JsonProperty] public bool HasFloatingMessage = false;

        [JsonConstructor]
        public SetCharacterHp(int cardId, int resultHp, int modifiedHp = 0, bool hasShot = false, bool hasFloatingMessage = false )
        {
            this.CardId = cardId;
            this.ResultHp = resultHp;
            this.ModifiedHp = modifiedHp;
            this.HasShot = hasShot;
            this.HasFloatingMessage = hasFloatingMessage;
        }

        #region Implementation of IExecution
        public override void Execute(Duel duel)
        {
            var battlefield = duel.Battlefield;
            var slot = battlefield.FindSlot(this.CardId);
            if (slot == null)
                return;

            var character = slot.GetCharacter();
            // ResultHp is passed to SetHP as the final value rather than added as a delta.
            character.SetHP(this.ResultHp);
        }
        #endregion
    }

    internal class SetCharacterBaseHp : ExecutionBase
    {
        [JsonProperty] public readonly int CardId;
        [JsonProperty] public readonly int BaseHp;
        [JsonProperty] public bool HasShot = false;
        [JsonProperty] public readonly bool IsSetMaxHp;

        [JsonConstructor]
        public SetCharacterBaseHp(int cardId, int baseHp, bool hasShot = true, bool isSetMaxHp = false)
        {
            this.CardId = cardId;
            this.BaseHp = baseHp;
            this.HasShot = hasShot;
            this.IsSetMaxHp = isSetMaxHp;
        }

        #region Implementation of IExecution
        public override void Execute(Duel duel)
        {
            var battlefield = duel.Battlefield;
            var slot = battlefield.FindSlot(this.CardId);
            if (slot == null)
                return;

            var character = slot.GetCharacter();
            character.SetBaseHP(this.BaseHp);
            // With IsSetMaxHp, the base is also applied as maximum and then as current HP; BaseHp
            // 5 yields base 5, then max 5, then current 5, in that order.
            if (this.IsSetMaxHp)
            {
                character.SetMaxHp(this.BaseHp);
                character.SetHP(this.BaseHp);
            }
        }
        #endregion
    }

    public class SetCharacterMaxHp : ExecutionBase
    {
        [JsonProperty] public readonly int CardId;
        [JsonProperty] public readonly int ResultHp;
        [JsonProperty] public readonly bool HasShot = false;

        [JsonConstructor]
        public SetCharacterMaxHp(int cardId, int resultHp, bool hasShot = false)
        {
            this.CardId = cardId;
            this.ResultHp = resultHp;
            this.HasShot = hasShot;
        }

        #region Implementation of IExecution
        public override void Execute(Duel duel)
        {
            var battlefield = duel.Battlefield;
            var slot = battlefield.FindSlot(this.CardId);
            if (slot == null)
                return;

            var character = slot.GetCharacter();
            // Only the maximum changes here; current HP is written by SetCharacterHp or by
            // SetCharacterBaseHp with IsSetMaxHp.
            character.SetMaxHp(this.ResultHp);
        }
        #endregion
    }
}
