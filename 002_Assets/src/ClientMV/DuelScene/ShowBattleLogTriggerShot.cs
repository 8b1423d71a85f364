/*
 * A shot with no trigger data and no queued messages.
 */
using UnityEngine;
using EvtaRel;
using Melvezo;

namespace ClientMV.DuelScene
{
    public class ShowBattleLogTriggerShot : Presentation.TriggerShotBase
    {
        public ShowBattleLogTriggerShot() : base(null)
        {

        }
    }
}
