/*
 * Shows a character turning into another card. A start effect, a groggy effect that is told not to
 * destroy itself, and a message naming the card before and after the change are all queued at one
 * time. A status shot with the new attack and HP is merged at StatusPopupStartTime from the Timing
 * table, and the shot's own length grows only by the trigger's duration.
 */
using System.Linq;
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;
using Melvezo;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// Holds the display names of the original card and of the card it turns into.
    /// </summary>
    public class InfinityThanosTransformTriggerMessage : TriggerPresentationMessageBase
    {
        public string OriginName;
        public string TargetName;
    }

    /// <summary>
    ///     [인피니티 건틀렛] - 변할 때
    /// </summary>
    public class InfinityGauntletTransformTriggerShot : TriggerShotBase
    {
        public InfinityGauntletTransformTriggerShot(TriggerPresentationData trigger,
            Slot from, Duel duel, TransformCharacter transformCharacter)
            : base(trigger)
        {
            messages.Add(duration, new TriggerStartEffect { From = from, Trigger = trigger });

            // SelfDestroy is false here, while the knockout path in the combat shot leaves it at
            // its default.
            messages.Add(duration, new TriggerGroggyEffect { From = from, Trigger = trigger, SelfDestroy = false});

            messages.Add(duration,
                new InfinityThanosTransformTriggerMessage
                {
                    From = from, Trigger = trigger,
                    OriginName = duel.FindCardDesc(transformCharacter.TargetCharacterId).Name,
                    TargetName = duel.FindCardDesc(transformCharacter.TransformCardId).Name
                });

            var cardDesc = duel.FindCardDesc(transformCharacter.TransformCardId);
            var statusShot = new TransformCharacterTriggerShot(from, cardDesc, transformCharacter.Attack, transformCharacter.ModifeidAttack, transformCharacter.Hp, transformCharacter.ModifeidHp);

            // The result of Merge is dropped, so a status shot that ends after trigger.Duration
            // does not lengthen this shot.
            this.Merge(statusShot, Timing["StatusPopupStartTime"]);

            duration += trigger.Duration;
        }
    }
}
