/*
 * Plays the AI side of the blitz phases by reacting to SetPhaseMessage. For the card-pick phase
 * and the before-combat phase, it finds the DuelModule through GameSystem and queues the matching
 * end-phase action for aiPlayerNo, with the phase being set and the current turn. All other phases
 * are ignored.
 */
using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Duel.Action;
using ClientMV.Presentation;
using UnityEngine;
using Melvezo;

namespace ClientMV.DuelScene {
    class BlitzAIModule : Module
    {
        /// <summary>
        /// Fixed at construction; every action this module queues is issued for this player.
        /// </summary>
        readonly PlayerNo aiPlayerNo;
        
        public BlitzAIModule(PlayerNo aiPlayerNo)
        {
            this.aiPlayerNo = aiPlayerNo;
        }

        [Handler]
        void OnHandle(SetPhaseMessage msg) 
        {
            var phase = msg.PhaseToSet;
            switch(phase)
            {
                case Phase.BlitzPickCardPhase:
                    var duelModule = GameSystem.FindModule<DuelModule>();
                    // This result only controls the warning; the end-of-pick action is queued
                    // whether or not recruiting is possible.
                    var isAbleToRecruit = BlitzDuelCalculator.CheckRecruitAble(duelModule.Duel, aiPlayerNo);
                    if(!isAbleToRecruit)
                    {
                        Debug.LogWarning("소환 불가능으로 소환을 포기");
                    }
                    duelModule.AddDuelAction(new EndBlitzCardPickPhase(aiPlayerNo, msg.PhaseToSet, duelModule.Duel.Turn));//블리츠 카드소환 넘어가기
                    break;
                case Phase.BlitzBeforeCombatPhase:
                    // This looks up the same DuelModule as the pick-phase case and queues that
                    // phase's own end action.
                    var module = Melvezo.GameSystem.FindModule<DuelModule>();
                    module.AddDuelAction(new DuelActionEndBlitzBeforeCombatPhase(aiPlayerNo, msg.PhaseToSet, module.Duel.Turn));
                    break;
                default:
                    break;
            }
        }

      
    }

}
