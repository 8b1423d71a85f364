/*
 * Replaces the character in a slot by removing the old card and recruiting the new one at the same
 * time. After the recruit duration it sets attack and hp and shows the bonus floating text.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel;

namespace ClientMV.DuelScene
{
    using static ClientMV.Data.DB;
    public class TransformCharacterShot : PresentationShotBase
	{
        public TransformCharacterShot(int cardID, CardDesc cardDesc, int attack, int modifiedAttack, int hp, int modifiedHp, SlotEnum slotEnum)
		{
            // The removal uses the old card id, while every later message uses the new card's id.
            messages.Add(duration, new RemoveCharacterMessage{ SlotEnum = slotEnum, CardID = cardID});
            messages.Add(duration, new RecruitCharacterMessage
            {
                SlotEnum = slotEnum,
                CardToRecruit = cardDesc,
                Hp = hp,
                PresentationData = CardDataRepository.GetCardPresentationData(cardDesc.Name).Common.Appear
            });
            
            CardPresentationData cardPresentation = CardDataRepository.GetCardPresentationData(cardDesc.Name);
            // Stats wait until the recruit ends. For example, a recruit duration of 1.2 starting
            // from 0 queues them at 1.2.
            duration += cardPresentation.GetRecruitDuration();

            messages.Add(duration, new SetCharacterAttackMessage() { CardID = cardDesc.CardId, Attack = attack });
            messages.Add(duration, new SetCharacterHpMessage() { CardID = cardDesc.CardId, Hp = hp });
            
            messages.Add(duration, new ShowCharacterFloatingMessage { CardID = cardDesc.CardId, LifeBonus = modifiedHp, PowerBonus = modifiedAttack });
            // Adding 0.1 after the floating text means later shots start just after it.
            duration += 0.1f;
        }
	}
}
