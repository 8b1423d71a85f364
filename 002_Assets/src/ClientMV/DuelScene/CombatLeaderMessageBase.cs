/*
 * Message payloads for leader and claw combat presentation, each carrying the combat data and the
 * attacking slot; the claw message also names its defender.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using IxmeZa;
using UnityEngine;

namespace ClientMV.DuelScene
{
    public abstract class CombatLeaderMessageBase : PresentationMessageBase
    {
        public Slot From;
        public Leader Leader;
        public CombatPresentationData Data;
    }

    public class ClawCombatMessage : PresentationMessageBase
    {
        public CombatPresentationData Data;
        public Slot From;
        public CombatTargetData Defender;
    }
}
