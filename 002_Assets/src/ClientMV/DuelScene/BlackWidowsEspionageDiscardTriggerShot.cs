/*
 * Declares a presentation message carrying trigger data, a list of card IDs, and an optional
 * release point that may be null.
 */
using EvtaRel;
using EvtaRel.Duel.Execution;
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;
using UnityEngine;

namespace ClientMV.DuelScene
{
    public class BlackWidowsEspionageDiscardTriggerMessage : PresentationMessageBase
    {
        public TriggerPresentationData Trigger;
        public List<int> CardIDList;
        public Vector2? ActionCardReleasedPoint;
    }
}
