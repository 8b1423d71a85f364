/*
 * Trigger presentation message that inherits From, Targets and Trigger and adds one flag.
 */
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Data;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;
using Melvezo;
using UnityEngine;

namespace ClientMV.DuelScene
{
    public class ShuriBeamTriggerMessage : TriggerPresentationMessageBase
    {
        public bool IsFirst;
    }
}
