/*
 * Declares only an empty presentation message type; nothing is scheduled here.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel.Data;
using IxmeZa;
using UnityEngine;

namespace ClientMV.DuelScene
{
    public class NightmareTriggerMessage : TriggerPresentationMessageBase
    {
    }
    
}
