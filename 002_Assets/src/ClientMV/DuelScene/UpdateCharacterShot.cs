/*
 * Restores one character in a slot. It recruits the character with its card description, maximum
 * HP and appear presentation, then sets its current HP and attack, all at one time point without
 * advancing the timeline.
 */
using EvtaRel;
using EvtaRel.Duel;
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel.Duel.Execution;

namespace ClientMV.DuelScene
{
    using static ClientMV.Data.DB;
    public class UpdateCharacterShot : PresentationShotBase
    {
        public UpdateCharacterShot(EvtaRel.Duel.Duel duel, SlotEnum slotEnum, EvtaRel.Duel.Character character)
        {
            int cardId = character.CardId;

            // Recruitment uses MaxHP, and the next message sets the current HP, so a damaged
            // character gets its real HP after being recruited at full HP. The card description is
            // looked up by id, and the presentation data by the character's name.
            messages.Add(duration,
                new RecruitCharacterMessage()
                {
                    SlotEnum = slotEnum,
                    CardToRecruit = duel.FindCardDesc(cardId),
                    Hp = character.MaxHP,
                    PresentationData = CardDataRepository.GetCardPresentationData(character.Name).Common.Appear
                });

            messages.Add(duration,
                new SetCharacterHpMessage()
                {
                    CardID = cardId,
                    Hp = character.GetHp()
                });

            messages.Add(duration,
                new SetCharacterAttackMessage()
                {
                    CardID = cardId,
                    Attack = character.GetAttack()
                });
        }
    }
}
