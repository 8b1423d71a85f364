/*
 * Maps an effect name to its matching show-effect message and queues it at the shot's current
 * time. Only five names are recognised, and each must match one case exactly.
 */
using ClientMV.Presentation;
using UnityEngine;
using DG.Tweening;
using ClientMV.Data;
using EvtaRel.Duel;
using ClientMV.UI;

namespace ClientMV.DuelScene
{
    internal class ShowEffectShot : PresentationShotBase
    {
        public ShowEffectShot(string effectName)
        {
            PresentationMessageBase message = null;

            // Matching uses exact, case-sensitive string comparison, so a name differing only in
            // case falls through to the default.
            switch (effectName)
            {
                case "SpikeBreakdown":
                    message = new ShowSpikeBreakdownMessage();
                    break;
                case "FlameBattlefield":
                    message = new ShowFlameBattlefieldMessage();
                    break;
                case "FrozenBattlefield":
                    message = new ShowFrozenBattlefieldMesage();
                    break;
                case "ShowLokiNoiseToCenter":
                    message = new ShowLokiNoiseToCenterMesage();
                    break;
                case "GetSpikeAndShowBattleField":
                    message = new GetSpikeAndShowBattleFieldMessage();
                    break;
                default:
                    // Any other name only logs an error, and no effect message is created.
                    Debug.LogError("ShowEffectShot - 존재하지 않는 이펙트 이름입니다.");
                    break;
            }

            messages.Add(duration, message);
        }
    }
}
