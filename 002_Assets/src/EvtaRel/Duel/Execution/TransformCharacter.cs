/*
 * Replaces a character on the battlefield with a newly built character from another card. Execute
 * finds the slot holding TargetCharacterId, removes that character, builds a Character from the
 * transform card's description and data, overrides its base attack and HP with the serialized
 * values, and hands it to Battlefield.TransformCharacter for the same slot. If the target is not
 * on the field, nothing changes.
 */
using EvtaRel.Data;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    public class TransformCharacter : ExecutionBase
    {
        [JsonProperty]
        public readonly SlotEnum TargetSlotEnum;

        [JsonProperty]
        public readonly int TargetCharacterId;

        [JsonProperty]
        public readonly int TransformCardId;

        [JsonProperty]
        public readonly int Attack;

        /// <summary>
        /// Serialized with the execution; Execute applies only Attack and Hp, not the modified
        /// values.
        /// </summary>
        [JsonProperty]
        public readonly int ModifeidAttack;

        [JsonProperty]
        public readonly int Hp;

        [JsonProperty]
        public readonly int ModifeidHp;

        [JsonConstructor]
        public TransformCharacter(SlotEnum targetSlotEnum, int targetCharacterId, int transformCardId, int attack, int modifeidAttack, int hp, int modifeidHp)
        {
            this.TargetSlotEnum = targetSlotEnum;
            this.TargetCharacterId = targetCharacterId;
            this.TransformCardId = transformCardId;
            this.Attack = attack;
            this.ModifeidAttack = modifeidAttack;
            this.Hp = hp;
            this.ModifeidHp = modifeidHp;
        }

        public override void Execute(Duel duel)
        {
            var battlefield = duel.Battlefield;

            // The slot is captured before RemoveCharacter so its SlotEnum is still available for
            // placing the replacement.
            var slot = duel.Battlefield.FindSlot(TargetCharacterId);
            if(slot != null)
            {
                battlefield.RemoveCharacter(TargetCharacterId);

                CardDesc cardDesc = duel.FindCardDesc(TransformCardId);
                CardData carData = duel.CardFactory.GetCardData(cardDesc);
                // The new character takes its duel type and enhance table from the running duel.
                var character = new Character(duel.DuelType, cardDesc, carData, duel.CardEnhanceTable.EnhanceTable);


                // 기본 스탯을 바꾼다.
                character.SetBaseAttack(Attack);
                character.SetBaseHP(Hp);

                battlefield.TransformCharacter(slot.SlotEnum, character);
            }
        }
    }
}
