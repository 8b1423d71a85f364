/*
 * Refreshes a player's notice count for a slot. With a card, the update is queued on the shot's
 * timeline. When isETB is set, a centered card display comes first, and its fade-in, wait and
 * fade-out push the update later. Without a card, the update is dispatched at once instead of
 * queued.
 */
using ClientMV.DuelScene;
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Duel;

namespace ClientMV.DuelScene
{
    using static ClientMV.Data.DB;
    public class UpdateNoticeShot : PresentationShotBase
    {
        public UpdateNoticeShot(PlayerNo playerNo, SlotEnum slotEnum_, int noticeCount_, CardDesc card, bool isETB, RecruitOption option_)
        {
            if (card != null)
            {
                if (isETB)
                {
                    messages.Add(duration,
                         new ShowCenterCardMessage
                         {
                             CardToShow = card,
                             Option = option_
                         }
                    );
                    // The notice update is placed after all three phases; for example, 0.3 + 1.0 +
                    // 0.3 delays it by 1.6.
                    duration += PresentationDataRepository.Data.Common.ShowCenterCardFadeInDuration;
                    duration += PresentationDataRepository.Data.Common.ShowCenterCardWaitDuration;
                    duration += PresentationDataRepository.Data.Common.ShowCenterCardFadeOutDuration;
                }

                messages.Add(duration,
                    new NoticeUpdateMessage
                    {
                        playerNo = playerNo,
                        Card = card,
                        SlotEnum = slotEnum_,
                        NoticeCount = noticeCount_,
                        IsETB = isETB
                    }
                );
            }
            else
            {
                // With no card, this message bypasses the shot's timeline: it is dispatched while
                // the shot is being constructed and carries no card or IsETB value.
                new NoticeUpdateMessage
                {
                    playerNo = playerNo,
                    SlotEnum = slotEnum_,
                    NoticeCount = noticeCount_
                }.Dispatch();
            }
        }
    }
}
