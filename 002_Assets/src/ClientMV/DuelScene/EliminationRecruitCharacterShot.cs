/*
 * Recruits a character in elimination mode. Base HP and attack are computed from the duel type,
 * card data and enhance table. The recruit message carries the HP and appear data, and the attack
 * and HP are set once the card's recruit duration has passed.
 */
using EvtaRel;
using EvtaRel.Duel;
using Melvezo;
using ClientMV.Presentation;
using ClientMV.Data;

namespace ClientMV.DuelScene {
using static ClientMV.Data.DB;
public class EliminationRecruitCharacterShot : PresentationShotBase
{
    public EliminationRecruitCharacterShot(Duel duel, SlotEnum slotEnum, CardDesc card)
    {
        var cardData = CardDataRepository.GetCardData( card.Name );

        var hp = EvtaRel.Duel.Character.CalculateBaseHp(duel.DuelType, card, cardData, duel.CardEnhanceTable.EnhanceTable);
        var attack = EvtaRel.Duel.Character.CalculateBaseAttack(duel.DuelType, card, cardData, duel.CardEnhanceTable.EnhanceTable);

        var cardPresentationData = CardDataRepository.GetCardPresentationData(card.Name);

        messages.Add(duration, new RecruitCharacterMessage()
        {
            SlotEnum        = slotEnum,
            CardToRecruit   = card,
            Hp              = hp,
            PresentationData = cardPresentationData.Common.Appear,
        });

        var recruitDuration = cardPresentationData.GetRecruitDuration();

        // The stat messages are scheduled recruitDuration ahead, yet the shot advances only 0.1 s.
        // When that duration exceeds 0.1 s, later shots can start while the recruit is still
        // playing.
        this.messages.Add(this.duration + recruitDuration, new SetCharacterAttackMessage
        {
            CardID = card.CardId,
            Attack = attack,
        });
        this.messages.Add(this.duration + recruitDuration, new SetCharacterHpMessage
        {
            CardID = card.CardId,
            Hp     = hp,
        });

        duration += 0.1f;
    }
}
}
