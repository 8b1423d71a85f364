/*
 * Shows floating HP and attack bonuses over a character. Nothing is posted when both are zero,
 * negative bonuses pass through, and no time is added.
 */
using ClientMV.Presentation;
using ClientMV.Data;

namespace ClientMV.DuelScene
{
    public class EnhanceAttackAndHpShot : PresentationShotBase
    {
        public EnhanceAttackAndHpShot(int cardId, int hpEnhance, int attackEnhance)
        {
            if (attackEnhance != 0 || hpEnhance != 0)
            {
                this.messages.Add(
                    this.duration, new ShowCharacterFloatingMessage()
                    {
                        CardID = cardId,
                        LifeBonus = hpEnhance,
                        PowerBonus = attackEnhance
                    }
                );
            }
        }
    }
}
