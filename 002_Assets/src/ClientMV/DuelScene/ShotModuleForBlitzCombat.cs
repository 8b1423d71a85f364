/*
 * Builds blitz-mode shots: combat playback, leader side attacks, the both-lose ending and the
 * entrance. BlitzCombatShot walks the results in order. A leader result plays a side attack, or on
 * a knockout a character cut-in and final attack that end the loop. Character results overlap so
 * that each later hit lands 0.6 after the previous one. DirectLeaderAttackForBlitzShot flips a
 * static side flag shared by every instance, so consecutive leader attacks alternate sides.
 */
using System;
using System.Collections.Generic;
using static ClientMV.Data.DB;
using ClientMV.Presentation;
using ClientMV.Protocol;
using EvtaRel;
using EvtaRel.Duel;
using DuelType = EvtaRel.Duel.DuelType;

namespace ClientMV.DuelScene
{
    internal class BlitzCombatShot : PresentationShotBase
    {
        public BlitzCombatShot(PlayerNo myPlayerNo, List<ICombatPerSlotResult> combatResultList)
        {
            var factory = Melvezo.GameSystem.FindModule<CombatShotFactory>();
            for (int i = 0; i < combatResultList.Count; i++)
            {
                var result = combatResultList[i];
                var perSlotLeaderResult = result as CombatPerSlotLeaderResult;
                if (perSlotLeaderResult != null)
                {
                    var isMyAttack = perSlotLeaderResult.AttackerPlayerNo == myPlayerNo;
                    // Zero or negative remaining HP is a knockout: the quick exit button may be
                    // shown, then the cut-in and the final combat shot follow in sequence and the
                    // loop stops.
                    if (perSlotLeaderResult.LeaderResult.HpRemains <= 0)
                    {
                        // Shown if quick exit is active for any of the three blitz duel types.
                        if(QuickExitButtonOptionRepository.IsActive(DuelType.BlitzPVP)
                            || QuickExitButtonOptionRepository.IsActive(DuelType.BlitzPVE)
                            || QuickExitButtonOptionRepository.IsActive(DuelType.BlitzServerPVE))
                        {
                            this.messages.Add(this.duration, new ShowQuickExitButtonMessage());
                        }

                        var cutIn = new AllOutAttackPlayCharacterCutInShot(isMyAttack, perSlotLeaderResult.Attacker.CardName);
                        duration = Merge(cutIn, duration);
                        var combatShot = factory.CreateShot(perSlotLeaderResult, true);
                        duration = Merge(combatShot, duration);
                        break; // LeaderCombatResult는 0 || length - 1
                    }
                    var directAttackShot = new DirectLeaderAttackForBlitzShot(perSlotLeaderResult, isMyAttack);
                    duration = Merge(directAttackShot, duration);
                }

                var characterResult = result as CombatPerSlotCharacterResult;
                if (characterResult != null)
                {
                    var combatShot = factory.CreateEachOtherShot(characterResult);
                    // The first character combat starts at once and duration moves only to its hit
                    // start, so later combats are timed from that hit.
                    if (i == 0)
                    {
                        Merge(combatShot, duration);
                        duration += combatShot.HitStartTime;
                    }
                    else
                    {
                        var timeThisCombat = 0.6f;
                        duration += timeThisCombat; // 다음 전투폼으로 카메라가 넘어가는 시간

                        var originalHitTiming = combatShot.HitStartTime;
                        // Each later combat starts early by its own hit start so that its hit
                        // lands at the new duration: a duration of 1.2 and a hit start of 0.5
                        // start it at 0.7. Because of the clamp at 0, a hit start longer than
                        // duration makes the hit land late.
                        var waitingTimePrecedingThisHit = Math.Max(duration - originalHitTiming, 0);

                        var actualWaitingTime = waitingTimePrecedingThisHit;
                        Merge(combatShot, actualWaitingTime);
                    }
                }
            }
            duration += 0.2f * combatResultList.Count; // 모든 전투가 마지막 전투폼으로 끝나기를 기다림
        }
    }

    internal class DirectLeaderAttackForBlitzShot : PresentationShotBase
    {
        /// <summary>
        /// true면 오른쪽에서 등장한다.
        /// </summary>
        public static bool IsRight;

        public DirectLeaderAttackForBlitzShot(CombatPerSlotLeaderResult combatPerSlotLeaderResult, bool isMyAttack)
        {
            messages.Add(duration, new AllOutAttackSideCutInMessage { CardName = combatPerSlotLeaderResult.Attacker.CardName, IsRightSide = IsRight, IsMyLeaders = isMyAttack });
            IsRight = !IsRight;
            duration += 0.55f;

            var factory = Melvezo.GameSystem.FindModule<CombatShotFactory>();
            var combatShot = factory.CreateShot(combatPerSlotLeaderResult, false);
            Merge(combatShot, duration);
            var hitTiming = combatShot.GetHitTiming();
            duration += hitTiming; // 피격 모션 재생 후 끝.

            // duration now points at the hit, so the camera shake starts with it.
            TriggerMessage.PlayCameraShake(messages, duration, 0.3f, 0.3f, 60);
        }
    }

    internal class EndBlitzDuelBothLoseShot : PresentationShotBase
    {
        public EndBlitzDuelBothLoseShot()
        {
            var pvpResult = PVPResult.Lose;

            var waitOpponentQuery = new ShowWaitOpponentMessageModule.UpdateOpponentWaitingStatus { Result = pvpResult };
            // When the query returns false, both final blows are shown at once, the shot waits the
            // final-blow duration, and the Lose result is shown; otherwise the shot stays empty.
            if (!waitOpponentQuery.Query())
            {
                AskFinalBlow(PlayerNo.Player1);
                AskFinalBlow(PlayerNo.Player2);
                var timeFinalBlowCut = PresentationDataRepository.Data.AllOutAttack.FinalBlowDuration;
                duration += timeFinalBlowCut;

                EndDuel(pvpResult);
            }
        }

        private void AskFinalBlow(PlayerNo playerNo)
        {
            // The query's result is not used, and the final blow is shown without speech.
            new FinalBlowQuery { Player = playerNo }.Query();
            messages.Add(duration, new ShowFinalBlowMessage { Player = playerNo, IsSpeech = false });
        }

        private void EndDuel(PVPResult pvpResult)
        {
            messages.Add(duration, new ShowDuelResultMessage { Result = pvpResult });
        }
    }

    class PlayBlitzEntrancePresentationShot : PresentationShotBase
    {
        public PlayBlitzEntrancePresentationShot()
        {
            messages.Add(duration, new PlayBlitzEntranceSequenceMessage());
            duration += PresentationDataRepository.Data.BlitzModeData.StartSequenceDuration;
        }
    }
}
