/*
 * Schedules one message that puts a card back in the player's hand after using it failed. It adds
 * no time to the shot.
 */
using EvtaRel;
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    public class RecoverHandWhenUseCardActionFailShot : PresentationShotBase
    {
        public RecoverHandWhenUseCardActionFailShot(PlayerNo playerNo, CardDesc card)
        {
            messages.Add(duration, new RecoverHandCardWhenUseCardActionFailMessage
            {
                Player = playerNo,
                Card = card
            });
        }
    }
}
