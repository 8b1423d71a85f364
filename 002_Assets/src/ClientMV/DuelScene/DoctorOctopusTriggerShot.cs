/*
 * Queues a start effect with hit blinks and a Doctor Octopus message, then holds the shot until
 * the robot-arm hit has landed.
 */
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    public class DoctorOctopusTriggerMessage : TriggerPresentationMessageBase
    {
    }

    public class DoctorOctopusTriggerShot : TriggerShotBase
    {
        public DoctorOctopusTriggerShot(ClientMV.Data.TriggerPresentationData trigger, Slot from, System.Collections.Generic.List<Slot> targets)
            : base(trigger)
        {
            var timing = trigger.TriggerTiming;
            messages.Add(duration, new TriggerStartEffect { From = from, HitBlinkList = targets, Trigger = trigger });
            messages.Add(duration, new DoctorOctopusTriggerMessage { From = from, Trigger = trigger, Targets = targets });

            // With RobotArmsStartTime 0.8 and HitDelay 0.3, the shot is extended by 0.8 + 0.3 +
            // 0.1 = 1.2.
            duration += timing["RobotArmsStartTime"] + timing["HitDelay"] + 0.1f;
        }
    }
}
