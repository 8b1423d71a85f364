/*
 * Presents a transform trigger in stages. Start and groggy effects come first. A resource change
 * is then merged at its configured time, alongside a message that names the card before and after.
 * Last, a transform shot is appended once the trigger's duration has passed.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Data;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;
using Melvezo;

namespace ClientMV.DuelScene
{
    public class BruceBannerTransformTriggerMessage : TriggerPresentationMessageBase
    {
        public string OriginName;
        public string TargetName;
    }

    public class BruceBannerTransformTriggerShot : TriggerShotBase
    {
        public BruceBannerTransformTriggerShot(TriggerPresentationData trigger, Slot from, 
            SetPlayerResourceCount setResource, Duel duel, TransformCharacter transformCharacter)
            : base(trigger)
        {
            messages.Add(duration, new TriggerStartEffect {From = from, Trigger = trigger,});
            messages.Add(duration, new TriggerGroggyEffect {From = from, Trigger = trigger, SelfDestroy = false});

            var getResourceTime = trigger.TriggerTiming["GetResourceStartTime"];
            // The resource merge is anchored at GetResourceStartTime and its return value is
            // dropped. It overlaps the name message rather than delaying it.
            Merge(setResource, duel, getResourceTime);

            messages.Add(duration, new BruceBannerTransformTriggerMessage {From = from, Trigger = trigger, OriginName = duel.FindCardDesc(transformCharacter.TargetCharacterId).Name, TargetName = duel.FindCardDesc(transformCharacter.TransformCardId).Name});

            duration += trigger.Duration;

            var after = duel.FindCardDesc(transformCharacter.TransformCardId);
            var transformShot = new TransformCharacterTriggerShot(from, after, transformCharacter.Attack, transformCharacter.ModifeidAttack, transformCharacter.Hp, transformCharacter.ModifeidHp);
            // Starts only after trigger.Duration has been added, and the time it returns becomes
            // the end of the whole shot.
            duration = Merge(transformShot, duration);
        }
    }
}
