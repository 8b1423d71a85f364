/*
 * Turns one attack on a leader into timed presentation messages, filling the shared message list
 * and duration inside the constructor rather than in a build step. Only a melee character card
 * takes the melee path; every other card type goes to the ranged path. Both paths send the leader
 * hit and HP messages when the attack connects and choose common or finishing presentation data
 * from isFinalAttack. Both end the shot after the longer of the return motion or the leader's hit
 * and HP animations.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel;
using System;
using EvtaRel.Data;
using EvtaRel.Duel;

namespace ClientMV.DuelScene
{
    using static ClientMV.Data.DB;
    public class CombatLeaderShot : PresentationShotBase
    {
        /// <summary>
        /// These three are set before the schedule methods run, since both methods read them.
        /// </summary>
        private PlayerNo defenderPlayerNo;
        private bool isFinalAttack;
        private bool isBounce;

        public CombatLeaderShot(CombatPerSlotLeaderResult combatResult
            , bool isFinalAttack
            , bool isBounce = false)
        {
            this.isBounce = isBounce;
            this.isFinalAttack = isFinalAttack;
            defenderPlayerNo = combatResult.DefenderPlayerNo;
            var cardData = CardDataRepository.GetCardData(combatResult.Attacker.CardName);
            if (cardData.cardType == CardType.MeleeCharacterCard)
            {
                CreateMeleeAttackSchedules(combatResult);
            }
            else
            {
                CreateRangeAttackSchedules(combatResult);
            }
            
        }

        private void CreateMeleeAttackSchedules(CombatPerSlotLeaderResult perSlotResult)
        {
            var attackerResult = perSlotResult.Attacker;

            var visualData = CardDataRepository.GetCardPresentationData(attackerResult.CardName);

            // Finishing data is used only on the final attack, and bounce data overrides either
            // choice when isBounce is set.
            var presData =
                (isFinalAttack != true) ? visualData.CommonLeaderMeleeAttack : visualData.FinalLeaderMeleeAttack;
            if (isBounce)
            {
                presData = visualData.FinalLeaderAttackBounce;
            }
            
            var hitDuration = PresentationDataRepository.Data.Leader.LeaderHitDuration;
            var hpDuration = PresentationDataRepository.Data.Leader.LeaderSetHPDuration;

            // On a final attack the finish-hit prefab depends on the defending side: Player1 gets
            // the My variant and any other player gets the Opponent variant.
            var hitEffect = isFinalAttack != true
                ? visualData.Common.Hit.Effect
                : (defenderPlayerNo != PlayerNo.Player1)
                    ? "Prefabs/FX/Fx_DuelLeader_FinishHit_Opponent"
                    : "Prefabs/FX/Fx_DuelLeader_FinishHit_My";

            var hitMsg = new HitLeaderMessage()
            {
                Player = defenderPlayerNo,
                HitEffect = hitEffect,
                FinalAttack = isFinalAttack,
            };

            var setHpMsg = new SetLeaderHpMessage()
            {
                Player = defenderPlayerNo,
                Hp = perSlotResult.LeaderResult.HpRemains,
                Damage = perSlotResult.LeaderResult.Damage,
            };

            // When the blow lands, the hit callback first reports that the advance is complete,
            // then shows the leader's damage and new HP.
            messages.Add(duration, new CharacterMeleeAttackMessage()
            {
                CardID = attackerResult.CardID,
                PresentationData = presData,
                OnHitAction = () =>
                {
                    new CombatAdvanceComplete().Dispatch();
                    hitMsg.Dispatch();
                    setHpMsg.Dispatch();
                },
                TargetSlotEnum = -1,
            });

            duration += presData.Advance.AdvanceDuration + presData.Backstep.BackstepDuration;
            // Example: advance 0.4 and backstep 0.3 add 0.7; return 0.5, hit 0.6 and HP 0.4 add
            // another 0.6, so the shot grows by 1.3.
            duration += Math.Max(presData.Return.ReturnDuration, Math.Max(hitDuration, hpDuration));
        }

        private void CreateRangeAttackSchedules(CombatPerSlotLeaderResult perSlotResult)
        {
            var attackerResult = perSlotResult.Attacker;
            var card = CardDataRepository.GetCardPresentationData(attackerResult.CardName);

            var visualData = card.RangeData.CurrentRangeData;
            var rangeVisualData =
                (isFinalAttack != true) ? visualData.CommonLeaderRangeAttack : visualData.FinalLeaderRangeAttack;
            
            var hitDuration = PresentationDataRepository.Data.Leader.LeaderHitDuration;
            var hpDuration = PresentationDataRepository.Data.Leader.LeaderSetHPDuration;
            // Backstep time counts only when the data enables it.
            var backstepDuration = rangeVisualData.Backstep.UseBackstep ?
                rangeVisualData.Backstep.BackstepDuration : 0;
            var fireActionDuration = rangeVisualData.Advance.FireActionDuration;
            var returnDuration = rangeVisualData.Return.ReturnDuration;

            var cardInstance = CardDataRepository.CreateCard(attackerResult.CardName);
            var projectDuration = card.GetProjectileDuration(card.RangeData.ProjectileType);

            var hitEffect = isFinalAttack != true
                ? cardInstance.CardPresentationData.ProjectileData.CurrentProjectileData.HitEffect
                : (defenderPlayerNo != PlayerNo.Player1)
                    ? "Prefabs/FX/Fx_DuelLeader_FinishHit_Opponent"
                    : "Prefabs/FX/Fx_DuelLeader_FinishHit_My";

            // The hit sound is muted on a final attack.
            var hitMsg = new HitLeaderMessage()
            {
                Player = defenderPlayerNo,
                HitEffect = hitEffect,
                FinalAttack = isFinalAttack,
                MuteSound = isFinalAttack,
            };

            var setHpMsg = new SetLeaderHpMessage()
            {
                Player = defenderPlayerNo,
                Hp = perSlotResult.LeaderResult.HpRemains,
                Damage = perSlotResult.LeaderResult.Damage,
            };

            var rangeAttackMsg = new CharacterRangeAttackMessage()
            {
                CardID = attackerResult.CardID,
                PresentationData = rangeVisualData,
                TargetSlotEnum = -1,
            };

            var fireProjectileMsg = new FireProjectileMessage()
            {
                CardID = attackerResult.CardID,
                TargetPlayerNo = defenderPlayerNo,
                TargetSlotIndex = -1,
                ProjectileType = cardInstance.CardPresentationData.RangeData.ProjectileType
            };

            // AfterAttackMotion fires the projectile after the backstep alone and adds the fire
            // time afterwards; the other timing waits for backstep plus fire action before firing.
            // In both branches the hit and HP messages are keyed to the firing time plus the
            // projectile's flight, and the flight time itself is not added to duration.
            if (rangeVisualData.Advance.FireTiming == AttackFireTiming.AfterAttackMotion)
            {
                messages.Add(duration, rangeAttackMsg);
                duration += backstepDuration;
                messages.Add(duration, fireProjectileMsg);
                messages.Add(duration + projectDuration, hitMsg);
                messages.Add(duration + projectDuration, setHpMsg);
                // Backstep time is added again here, so this branch advances duration by the
                // backstep twice in total.
                duration += fireActionDuration + returnDuration + backstepDuration;
            }
            else
            {
                messages.Add(duration, rangeAttackMsg);
                duration += backstepDuration + fireActionDuration;
                messages.Add(duration, fireProjectileMsg);
                messages.Add(duration + projectDuration, hitMsg);
                messages.Add(duration + projectDuration, setHpMsg);
                duration += returnDuration;
            }

            var preActionDuration = returnDuration;
            // Example for the other timing, starting from 0: backstep 0.2 and fire 0.3 put the
            // shot at 0.5, and a 0.5 flight lands the hit at 1.0. Return 0.4 brings duration to
            // 0.9, and max(0.4, hit 0.6, HP 0.3) then ends the shot at 1.5.
            duration += Math.Max(preActionDuration, Math.Max(hitDuration, hpDuration));

        }
    }
}
