/*
 * Defines a trigger presentation message that carries the list of player resource count updates to
 * show.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using System.Collections.Generic;

namespace ClientMV.DuelScene
{
    public class BackInCryostasisTriggerMessage : TriggerPresentationMessageBase
    {
        public List<global::EvtaRel.Duel.Execution.SetPlayerResourceCount> SetResources;
    }
}
