/*
 * Message naming which player's resource should glow.
 */
using ClientMV.Presentation;
using EvtaRel;
using UnityEngine;

namespace ClientMV.DuelScene
{
    public class PlayResourceGlowEffectMessage : TriggerPresentationMessageBase
    {
        public PlayerNo TargetPlayer;
    }
}
