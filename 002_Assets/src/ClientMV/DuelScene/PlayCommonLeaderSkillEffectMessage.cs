/*
 * Message naming the target player and an optional colour for the common leader skill effect; a
 * null colour means none is given.
 */
using ClientMV.Presentation;
using EvtaRel;
using UnityEngine;

namespace ClientMV.DuelScene
{
    public class PlayCommonLeaderSkillEffectMessage : TriggerPresentationMessageBase
    {
        public PlayerNo TargetPlayer;
        public Color? EffectColor;
    }
}
