/*
 * Plays a transform start effect and a message naming the card before and after. It waits
 * TransformDuration, then runs a character-transform shot with the new card's attack and HP
 * values, and ends when that shot does.
 */
using EvtaRel.Duel;
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel.Duel.Execution;

namespace ClientMV.DuelScene
{
    public class CallHulkbusterArmorTriggerShot : TriggerShotBase
    {
        public CallHulkbusterArmorTriggerShot(Duel duel, TriggerPresentationData trigger, Slot target, TransformCharacter transformCharacter)
            : base(trigger)
        {
            messages.Add(duration, new TriggerStartEffect { Trigger = trigger, From = target });

            // Both names are looked up in the duel by card id.
            messages.Add(duration, new CallHulkbusterArmorTriggerMessage
            {
                Trigger = trigger,
                From = target,
                OriginName = duel.FindCardDesc(transformCharacter.TargetCharacterId).Name,
                TargetName = duel.FindCardDesc(transformCharacter.TransformCardId).Name,
            });

            // Wait for transformDuration.
            duration += trigger.TriggerTiming["TransformDuration"];

            var cardDesc = duel.FindCardDesc(transformCharacter.TransformCardId);
            var shot = new TransformCharacterTriggerShot(target, cardDesc, transformCharacter.Attack, transformCharacter.ModifeidAttack,
                                                         transformCharacter.Hp, transformCharacter.ModifeidHp);
            // The transform shot starts after the wait, and its returned end time becomes this
            // shot's duration.
            duration = Merge(shot, duration);
        }
    }
}
