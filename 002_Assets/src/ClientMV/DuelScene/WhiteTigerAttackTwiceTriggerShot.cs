/*
 * Plays the start effect on the source slot together with WhiteTigerAttackTwiceTriggerMessage,
 * both at the current time. The running time then grows by trigger.Duration.
 */
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    public class WhiteTigerAttackTwiceTriggerShot : TriggerShotBase
    {
        public WhiteTigerAttackTwiceTriggerShot(TriggerPresentationData trigger, Slot from) : base(trigger)
        {
            messages.Add(duration, new TriggerStartEffect() { From = from, Trigger = trigger });
            messages.Add(duration, new WhiteTigerAttackTwiceTriggerMessage() { From = from, Trigger = trigger });
            duration = duration + trigger.Duration;
        }
    }
}
