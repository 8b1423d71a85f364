/*
 * Presents a scrap-drop trigger in three stages: a start effect that blinks the targets, a
 * battlefield sweep showing the shards dropped in one slot, and a buff on the targets. The sweep
 * and the buff start at times read from the trigger's timing table.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using Melvezo;
using System.Collections.Generic;

namespace ClientMV.DuelScene
{
    public class BoxofScrapsTriggerShot : TriggerShotBase
    {
        public BoxofScrapsTriggerShot(
            TriggerPresentationData trigger,
            List<Slot> targets, global::EvtaRel.Duel.Execution.DropCosmicCube dropCosmic, bool isMyTurn, global::EvtaRel.PlayerNo playerNo) : base(trigger)
        {
            var timing = trigger.TriggerTiming;
            messages.Add(duration, new TriggerStartEffect()
            {
                EffectBlinkList = targets,
                Trigger = trigger,
            });
            // Only the slot where the cube dropped gets an entry, mapped to its shard count.
            EnumDictionary<global::EvtaRel.SlotEnum, int> cards = new EnumDictionary<global::EvtaRel.SlotEnum, int>();
            cards[dropCosmic.SlotEnum] = dropCosmic.ShardCount;
            // The radar and buff times are used as read from the timing table, not offset by
            // duration.
            messages.Add(timing["ShowRadarStartTime"], new SweepBattlefieldMessage()
            {
                Player = playerNo,
                IsMyTurn = isMyTurn,
                SlotEnumResourcePair = cards,
            });
            messages.Add(timing["BuffStartTime"], new BuffTriggerMessage()
            {
                Trigger = trigger,
                Targets = targets,
            });
            duration += trigger.Duration;
        }
    }
}
