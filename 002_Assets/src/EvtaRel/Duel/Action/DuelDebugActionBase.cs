/*
 * Base for actions that pass validation only when the duel reports IsDebugUsable. Subclasses still
 * supply Process.
 */
using System;
using Newtonsoft.Json;
using EvtaRel.Duel.Execution;

namespace EvtaRel.Duel.Action
{
    public abstract class DuelDebugActionBase : DuelActionBase
    {
        protected DuelDebugActionBase(PlayerNo playerNo) : base(playerNo)
        {
        }

        public override bool Validate(Duel duel)
        {
            return duel.IsDebugUsable;
        }
    }
}
