/*
 * Blinks the source slot and plays the Start prefab twice, once at its left pivot and once at its
 * right. It then schedules a lock-library message carrying the opponent's player number.
 */
using ClientMV.AssetBundle;
using ClientMV.Data;
using ClientMV.Domain;
using ClientMV.Presentation;
using UnityEngine;
using EvtaRel.Duel.Execution;
using EvtaRel.Duel;
using EvtaRel;

namespace ClientMV.DuelScene
{
    public class KidLokiLockLibraryTriggerShot : TriggerShotBase
    {
        public KidLokiLockLibraryTriggerShot(TriggerPresentationData trigger, Slot from, PlayerNo oppPlayerNo) : base(trigger)
        {
            TriggerMessage.PlayBlink(messages, duration, trigger, from);

            TriggerMessage.PlayPrefabAt(messages, Timing["EffectStartTime"], from, Prefab["Start"], Prefab["LeftPivot"]);
            TriggerMessage.PlayPrefabAt(messages, Timing["EffectStartTime"], from, Prefab["Start"], Prefab["RightPivot"]);

            // The message time is taken from Timing as is rather than added to duration, so it
            // doesn't depend on where the cursor stands.
            messages.Add(Timing["ShootStartTime"], new KidLokiLockLibraryTriggerMessage()
            {
                Trigger = trigger,
                From = from,
                OpponentPlayerNo = oppPlayerNo,
            });

            duration += trigger.Duration;
        }
    }
}
