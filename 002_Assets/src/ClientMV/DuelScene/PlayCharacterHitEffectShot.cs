/*
 * Plays a generic hit effect on a list of slots. A start effect blinks the targets, and 0.6
 * seconds later a simple magic message lands its hit after a one-second delay.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;
using UnityEngine;
using static ClientMV.DuelScene.TriggerShotModule;

namespace ClientMV.DuelScene
{
    public class PlayCharacterHitEffectShot : PresentationShotBase
    {
        public PlayCharacterHitEffectShot(List<Slot> targets)
        {
            TriggerPresentationData data = new TriggerPresentationData(string.Empty);

            messages.Add(duration,
                new TriggerStartEffect
                {
                    Trigger = data,
                    HitBlinkList = targets
                });

            duration += 0.6f;

            var hitDelay = 1.0f;
            var magicMessage = new SimpleMagicMessage
            {
                Targets = targets,
                Trigger = data,
                HitDelay = hitDelay
            };

            messages.Add(duration, magicMessage);

            // Adding the same hitDelay makes the shot end when the hit lands, 1.6 seconds after it
            // starts.
            duration += hitDelay;
        }
    }
}
