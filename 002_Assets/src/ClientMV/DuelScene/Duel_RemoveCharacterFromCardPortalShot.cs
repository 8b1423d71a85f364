/*
 * Queues one message that removes the named character from the given player's card portal, at the
 * current time and with no added duration.
 */
using ClientMV.Presentation;
using EvtaRel;

namespace ClientMV.DuelScene
{
    class RemoveCharacterFromCardPortalShot : PresentationShotBase
    {
        public RemoveCharacterFromCardPortalShot(PlayerNo playerNo, string cardName)
        {
            messages.Add(duration, new RemoveCharacterFromCardPortalMessage()
            {
                Player = playerNo,
                CardName = cardName
            });
        }
    }
}
