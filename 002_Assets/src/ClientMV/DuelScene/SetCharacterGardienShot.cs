/*
 * Sets or clears a character's standby mark. It builds a gradient shot of type 3 with the same
 * trigger and flag, passes it to Merge with the current duration, and uses Merge's result as this
 * shot's duration. The mark message is added at the trigger's StandbyStartTime. When clearing, an
 * extra unset message is added at 0.
 */
using ClientMV.Presentation;
using ClientMV.Data;
using Melvezo;
using EvtaRel;

namespace ClientMV.DuelScene
{
	public class SetCharacterStandbyMarkShot : PresentationShotBase {
        public SetCharacterStandbyMarkShot(TriggerPresentationData trigger, Slot slot, int cardId, bool isSet, bool isMine) {
            var timing = trigger.TriggerTiming;
            var isResourceOn = new SetCharacterGradientShot(trigger, cardId, 3, isSet);
            duration = Merge(isResourceOn, duration);
            messages.Add(timing ["StandbyStartTime"], new SetCharacterStandbyMarkMessage { 
                        CardID = cardId,
                        IsSet = isSet
             });

            if(!isSet)
            {
                messages.Add(0, new UnsetCharacterStandbyMarkMessage()
                {
                    CardId = cardId,
                    From = slot,
                    IsMine = isMine,
                });
            }
        }
    }
}
