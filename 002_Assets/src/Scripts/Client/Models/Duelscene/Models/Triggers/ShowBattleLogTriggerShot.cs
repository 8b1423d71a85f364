using UnityEngine;
using EvtaRel;
using Melvezo;
using Client.ViewModels;

namespace ClientMV.DuelScene
{
    public class ShowBattleLogTriggerShot : Presentation.TriggerShotBase
    {
        public ShowBattleLogTriggerShot() : base(null)
        {

        }
    }
}
