/*
 * Plays a start effect, a groggy effect with SelfDestroy set to false, and a transform message
 * naming the cards before and after. It then runs a character-transform shot at
 * StatusPopupStartTime and lasts the trigger duration.
 */
using EvtaRel.Duel;
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel.Duel.Execution;
using UnityEngine;

namespace ClientMV.DuelScene
{
    public class InfinityGauntletTransformTriggerShot : TriggerShotBase
    {
        public InfinityGauntletTransformTriggerShot(TriggerPresentationData trigger, Slot from, Duel duel, TransformCharacter transformCharacter)
            : base(trigger)
        {
            messages.Add(duration, new TriggerStartEffect { From = from, Trigger = trigger });
            messages.Add(duration, new TriggerGroggyEffect { From = from, Trigger = trigger, SelfDestroy = false });

            messages.Add(duration, new InfinityThanosTransformTriggerMessage
            {
                From = from,
                Trigger = trigger,
                OriginName = duel.FindCardDesc(transformCharacter.TargetCharacterId).Name,
                TargetName = duel.FindCardDesc(transformCharacter.TransformCardId).Name,
            });

            var cardDecs = duel.FindCardDesc(transformCharacter.TransformCardId);
            var shot = new TransformCharacterTriggerShot(from, cardDecs, transformCharacter.Attack, transformCharacter.ModifeidAttack,
                transformCharacter.Hp, transformCharacter.ModifeidHp);
            // The transform shot's end is ignored, so the trigger duration alone sets this shot's
            // length.
            Merge(shot, Timing["StatusPopupStartTime"]);

            duration += trigger.Duration;
        }
    }
}
