/*
 * Plays one hit of a repeating sequence on the targets. It picks one of six hit variants from the
 * card's order and merges the resource change at the current time.
 */
using System.Collections.Generic;
using ClientMV.AssetBundle;
using ClientMV.Data;
using ClientMV.Domain;
using ClientMV.Presentation;
using UnityEngine;
using EvtaRel.Duel.Execution;
using EvtaRel.Duel;

namespace ClientMV.DuelScene
{
    public class GetWhatYouPaidForTriggerShot : TriggerShotBase
    {
        public GetWhatYouPaidForTriggerShot(TriggerPresentationData trigger, List<Slot> targets, int cardOrder, SetPlayerResourceCount setResource, Duel duel) : base(trigger)
        {
            Merge(setResource, duel, duration);

            // Variants cycle every six cards. Order 8 gives index 2, so HitStartTime2, Hit2 and
            // ShotDuration2 are read, and ShotDuration2 alone sets how far the shot extends.
            var idx = cardOrder % 6;
            var hitData = trigger.HitData;
            var hitStartTime = Timing[$"HitStartTime{idx}"];
            var prefab = Prefab[$"Hit{idx}"];

            TriggerMessage.PlayPrefab(messages, duration, targets, prefab);
            TriggerMessage.PlayDamaged(messages, hitStartTime, targets, hitData, null);

            duration += Timing[$"ShotDuration{idx}"];
        }
    }
}
