/*
 * Queues a shield destruction message for the target only when the shield result is zero or below;
 * a positive result adds no message.
 */
using UnityEngine;
using ClientMV.Presentation;
using EvtaRel.Duel;

namespace ClientMV.DuelScene
{
    class SetShieldShot : PresentationShotBase
    {
        public SetShieldShot(int targetID, ShieldType shieldType, int shieldResult)
        {
            if (shieldResult <= 0)
            {
                messages.Add(duration, new DestroyShieldMessage
                {
                    CardID = targetID,
                    ShieldType = shieldType,
                });
            }
        }
    }
}
