/*
 * Empty subclasses that give distinct message types to leader-targeted and multi-target trigger
 * messages, plus one presentation query. That query's DrawSeconds field is marked as a reply value
 * and starts at 0.
 */
using Melvezo;
using IxmeZa;
using UnityEngine;

namespace ClientMV.Presentation
{   
    #region SignalReceiver
    public class LeaderTriggerMessage : LeaderTargetTriggerMessageBase
    {
    }
    
    public class MultipleCharacterTriggerMessage : MultiTargetTriggerMessageBase
    {
    }
    
    public class SetConditionTriggerMessage : MultiTargetTriggerMessageBase
    {
    }
    
    public class DamageLeaderTriggerMessage : LeaderTargetTriggerMessageBase
    {
    }

    public class MultipleDamageTriggerMessage : MultiTargetTriggerMessageBase
    {
    }
    
    public class MultipleHealTriggerMessage : MultiTargetTriggerMessageBase
    {
    }
    #endregion

    #region Sequence Dependency
    public class QueryDrawMyCardMessage : PresentationQueryBase
    {
        [QueryReply]
        public float DrawSeconds = 0f;
    }
    #endregion
}
