/*
 * Waits 0.1 and then queues one of two messages. Outside campaign stage duels it queues a sweep
 * carrying the slot-to-resource pairs; in campaign stages it queues only a sweep-done message.
 */
using ClientMV.Data;
using EvtaRel;
using ClientMV.Presentation;
using static ClientMV.DuelScene.DuelSceneMainModule;
using Melvezo;
using EvtaRel.Duel;

namespace ClientMV.DuelScene
{
    public class SweepBattlefieldShot : PresentationShotBase
    {
        public SweepBattlefieldShot(Duel duel, PlayerNo playerNo, EnumDictionary<SlotEnum, int> slotResourcePair)
        {
            duration += 0.1f;
            if(duel.DuelType != DuelType.CampaignStage)
            {
                // IsMyTurn is true only when the sweeping player is the local player.
                messages.Add(duration, new SweepBattlefieldMessage() { Player = playerNo, IsMyTurn = (playerNo == duel.MyPlayerNo), SlotEnumResourcePair = slotResourcePair });
            }
            else
            {
                messages.Add(duration, new SweepDoneMessage() {PlayerNo = playerNo});
            }
        }
    }
}
