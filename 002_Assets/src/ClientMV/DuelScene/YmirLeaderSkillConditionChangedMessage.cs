/*
 * Message carrying a condition ID alongside the trigger data.
 */
using System;
using EvtaRel;
using UnityEngine;
using ClientMV.Data;
using Melvezo;
using Object = UnityEngine.Object;

namespace ClientMV.DuelScene
{
    public class YmirLeaderSkillMessage : TriggerPresentationMessageBase
    {
        public int ConditionID;
    }
}
