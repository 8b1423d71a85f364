/*
 * Declares an ExecutionBase subclass with no members of its own.
 */
using EvtaRel.Data;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    public class SlotDamage : ExecutionBase
    {
    }
}
