/*
 * Base for actions whose validation depends only on the duel type. They pass only when
 * IsScriptActionUsable is true for it, whatever the player or game state.
 */
using System;
using EvtaRel.Data;
using EvtaRel.Duel;
using EvtaRel.Duel.Action;
using EvtaRel.Duel.Execution;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Action
{
    public abstract class DuelScriptActionBase : DuelActionBase
    {
        protected DuelScriptActionBase(PlayerNo playerNo) : base(playerNo)
        {
            
        }
        
        public override bool Validate(Duel duel)
        {
            return duel.DuelType.IsScriptActionUsable();
        }
    }
}
