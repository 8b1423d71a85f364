/*
 * Queues only DoctorStrangeShieldMessage, with the source, targets and condition ID, at the
 * current time. This constructor leaves the running time unchanged.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using System.Collections.Generic;

namespace ClientMV.DuelScene
{
    public class DoctorStarngeShieldShot : TriggerShotBase
    {
        public DoctorStarngeShieldShot(TriggerPresentationData trigger, Slot from, List<Slot> targets,int conditionID) : base(trigger)
        {
            messages.Add(duration, new DoctorStrangeShieldMessage() { From = from, Trigger = trigger, Targets = targets,ConditionID = conditionID });
        }
    }
}
