/*
 * Queues one acting power message, carrying the player, count and button flag, at the current
 * duration without extending the shot.
 */
using UnityEngine;

namespace ClientMV.DuelScene
{
    public class SetActingPowerShot : Presentation.PresentationShotBase
    { 
        public SetActingPowerShot(EvtaRel.PlayerNo playerNo, int count, bool enableButton)
        {
            messages.Add(duration, new Presentation.SetActingPowerMessage { Player = playerNo, Count = count, EnableButton = enableButton});
        }
    }
}
