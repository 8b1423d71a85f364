/*
 * Queues one message carrying a slot and whether it is now locked, at the shot's start, leaving
 * the shot's duration unchanged.
 */
using ClientMV.DuelScene;
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// 슬롯 잠금 정보를 갱신합니다.
    /// </summary>
    public class UpdateSlotLockShot : PresentationShotBase
    {
        public UpdateSlotLockShot(SlotEnum slotEnum_, bool isLocked)
        {
            messages.Add(duration,
                new UpdateSlotLockMessage
                {
                    SlotEnum = slotEnum_,
                    IsLocked = isLocked
                }
            );
        }
    }
}
