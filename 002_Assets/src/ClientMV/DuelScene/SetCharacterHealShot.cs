/*
 * Schedules a heal display and an absolute hit-point update for one card at the same start time,
 * adding nothing to duration.
 */
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    internal class SetCharacterHealShot : PresentationShotBase
    {
        #region Public Methods

        public SetCharacterHealShot(int cardID, int hp, int healPoint)
        {
            messages.Add(duration, new HealCharacterMessage()
            {
                CardID = cardID,
                HealPoints = healPoint
            });
            // Hp is the resulting value, set separately from the healed amount shown above.
            messages.Add(duration, new SetCharacterHpMessage()
            {
                CardID = cardID,
                Hp = hp
            });
        }
        #endregion Public Methods
    }
}
