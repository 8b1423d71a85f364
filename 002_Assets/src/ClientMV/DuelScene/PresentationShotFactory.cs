/*
 * Turns each duel execution record into a presentation shot that plays its on-screen effect, or
 * into null when nothing should play. Each [Shot]-tagged OnHandle overload takes one execution
 * type and the current Duel. It reads the execution's fields plus duel state such as MyPlayerNo,
 * duel flags and card descriptions, and builds one shot. Many handlers pick a local-player or an
 * opponent variant by comparing a player number with duel.MyPlayerNo. The SimpleDrawCard flag
 * switches the draw handlers to plainer hand shots. Slot and leader lookups use the inherited
 * BattlefieldModule, combat shots use CombatShotFactory, and trigger and reward shots use modules
 * fetched from GameSystem on each call.
 */
using ClientMV.Data;

namespace ClientMV.DuelScene
{
    using static ClientMV.Data.DB;
    using ClientMV.Presentation;
    using EvtaRel;
    using EvtaRel.Data;
    using EvtaRel.Duel;
    using EvtaRel.Duel.Execution;
    using Melvezo;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;

    public class PresentationShotFactory : PresentationShotFactoryBase
    {
        [Shot]
        PresentationShotBase OnHandle(CoinToss execution, Duel duel)
        {
            // Only PvP duels get a coin toss shot. Every other duel type yields null, so the toss
            // plays nothing.
            if (true == duel.DuelType.IsPvp())
                return new CoinTossShot(execution.FirstPlayerNo);
            return null;
        }

        [Shot]
        PresentationShotBase OnHandle(RecruitCharacter execution, Duel duel)
        {
            // The card's own Controller, not a field of the execution, decides which side the
            // recruit shot is for. The gained resource count is passed through unchanged.
            var card = duel.FindCardDesc(execution.CardId);
            return new RecruitCharacterShot
            (
                duel,
                card.Controller,
                execution.SlotEnum,
                card,
                execution.GetResourceCount
            );
        }

        [Shot]
        PresentationShotBase OnHandle(EliminationRecruitCharacter execution, Duel duel)
        {
            var card = duel.FindCardDesc(execution.CardId);
            return new EliminationRecruitCharacterShot
            (
                duel,
                execution.SlotEnum,
                card
            );
        }

        [Shot]
        PresentationShotBase OnHandle(EliminationSetLeaderHp execution, Duel duel)
        {
            return new EliminationSetLeaderHpShot
            (
                duel,
                execution.PlayerNo
            );
        }

        [Shot]
        PresentationShotBase OnHandle(SelectCardFromCardPortal execution, Duel duel)
        {
            // Both players' selected card infos go into a single shot rather than one shot per
            // player.
            return new RecruitCharacterFromCardPortalShot
            (
                duel,
                execution.Player1SelectedCardInfos,
                execution.Player2SelectedCardInfos
            );
        }

        [Shot]
        PresentationShotBase OnHandle(ActionRecord execution, Duel duel)
        {
            return new ActionRecordShot(execution.PlayerNo, execution.Key, execution.Value);
        }

        [Shot]
        PresentationShotBase OnHandle(AddHandCard execution, Duel duel)
        {
            var card = duel.FindCardDesc(execution.CardId);
            // The local player's shot receives the card description itself. The opponent's shot
            // receives only a count of 1, so the card's identity is not handed to it.
            if(execution.PlayerNo == duel.MyPlayerNo)
                return new AddMyHandCardShot(card, true);
            else
                return new AddEnemyHandCardShot(1, true);
        }

        [Shot]
        PresentationShotBase OnHandle(AllOutAttack execution, Duel duel)
        {
            // An execution flagged not to play its presentation yields null before any shot is
            // built.
            if (execution.PlayPresentation == false) return null;
            return new AllOutAttackShot(duel, execution.PlayerNo, execution.CombatPerSlotResults, execution.LeaderDead, execution.IsAttackPlayerFullHp);
        }

        [Shot]
        PresentationShotBase OnHandle(EliminationAllOutAttack execution, Duel duel)
        {
            // Elimination attacks use the shorter constructor, which leaves out the leader-dead
            // and full-Hp arguments that the regular all-out attack passes.
            return new AllOutAttackShot(duel, execution.PlayerNo, execution.CombatPerSlotResults);
        }

        [Shot]
        PresentationShotBase OnHandle(CombatCharacter execution, Duel duel)
        {
            return this.CombatShotFactory.CreateShot(execution.MainAttackResult).SetBattleLog();
        }

        [Shot]
        PresentationShotBase OnHandle(EliminationCombatCharacter execution, Duel duel)
        {
            var shot = this.CombatShotFactory.CreateEliminationCombatShot(execution.MainAttackResult);
            // The shot's default Duration is read first so the damage message below is keyed to
            // it, unless an override replaces it.
            var duration = shot.Duration;

            // When the execution asks for an override, the fixed 0.21 is stored on the shot and
            // also used as the message key, so the shot and its message stay in step.
            if (execution.OverrideDuration)
            {
                shot.OverrideDuration = 0.21f;
                duration = shot.OverrideDuration.Value;
            }

            var messages = shot.GetMessages();
            // Damage is reduced by any overkill. A negative remaining Hp is added back, so Damage
            // 5 with Hp -2 reports 3. Hp at zero or above leaves Damage unchanged.
            var damage = execution.MainAttackResult.Defender.Damage;
            if (execution.MainAttackResult.Defender.Hp < 0)
                damage += execution.MainAttackResult.Defender.Hp;

            // The elimination damage message is added under the computed duration and names the
            // defender's player number, so it moves along with any override.
            messages.Add(duration, new EliminationDamageMessage { Damage = damage, Defender = execution.MainAttackResult.DefenderPlayerNo });

            return shot;
        }

        [Shot]
        PresentationShotBase OnHandle(DiscardCard execution, Duel duel)
        {
            // Card ids are resolved in list order, so the shot receives descriptions in the same
            // order as the execution's ids.
            var cards = execution.CardIdList.Select(cardId => duel.FindCardDesc(cardId)).ToList();

            // Discard, script discard and hand removal all use this same side test and the same
            // two shot types.
            if (execution.PlayerNo == duel.MyPlayerNo)
                return new DiscardMyCardShot(cards);
            else
                return new DiscardOpponentCardShot(cards);
        }

        [Shot]
        PresentationShotBase OnHandle(DiscardCardPresentationScript execution, Duel duel)
        {
            var cards = execution.CardIdList.Select(cardId => duel.FindCardDesc(cardId)).ToList();

            if (execution.PlayerNo == duel.MyPlayerNo)
                return new DiscardMyCardShot(cards);
            else
                return new DiscardOpponentCardShot(cards);
        }

        [Shot]
        PresentationShotBase OnHandle(RemoveHandCard execution, Duel duel)
        {
            var cards = execution.CardIdList.Select(cardId => duel.FindCardDesc(cardId)).ToList();

            if (execution.PlayerNo == duel.MyPlayerNo)
                return new DiscardMyCardShot(cards);
            else
                return new DiscardOpponentCardShot(cards);
        }

        [Shot]
        PresentationShotBase OnHandle(DrawCard execution, Duel duel)
        {
            // Ids are resolved in order before the flag check, so both branches get the same list.
            var cards = execution.CardIdList.Select(cardId => duel.FindCardDesc(cardId)).ToList();
            // Without SimpleDrawCard the full draw shots are built and also receive the library
            // count. With it, only hand shots are built, and the opponent's shot gets just the
            // number of cards.
            if (duel.HasFlag(DuelFlag.SimpleDrawCard) == false)
            {
                if (execution.PlayerNo == duel.MyPlayerNo)
                    return new AddMyCardShot(cards, execution.LibraryCount);
                else
                    return new AddEnemyCardShot(cards, execution.LibraryCount, execution.IsReplaced);
            }
            else
            {
                if (execution.PlayerNo == duel.MyPlayerNo)
                    return new AddMyHandCardShot(cards);
                else
                    return new AddEnemyHandCardShot(cards.Count);
            }
        }

        [Shot]
        PresentationShotBase OnHandle(EndDuel execution, Duel duel)
        {
            // The second argument is true when the local player is the winner, and IsConcede is
            // passed along unchanged.
            return new ShowDuelResultShot
            (
                execution.Winner,
                duel.MyPlayerNo == execution.Winner,
                execution.IsConcede
            );
        }

        [Shot]
        PresentationShotBase OnHandle(EndWave execution, Duel duel)
        {
            return new EndWaveShot
            (
                execution.WaveNumber,
                execution.IsWinner
            );
        }

        [Shot]
        PresentationShotBase OnHandle(FinalBlow execution, Duel duel)
        {
            return new FinalBlowShot
            (
                execution.PlayerNo
            );
        }

        [Shot]
        PresentationShotBase OnHandle(MoveCharacter exec, Duel duel)
        {
            var cardDesc = duel.FindCardDesc(exec.CardID);

            // Special movement shots are considered only when the execution marks the trigger as
            // usable. Otherwise, and for any card name not matched by the switch, the generic move
            // shot at the end is returned.
            if (exec.IsTriggerUsable)
            {
                var startSlot = BattlefieldModule.GetSlot(exec.StartSlotEnum);
                var targetSlot = BattlefieldModule.GetSlot(exec.TargetSlotEnum);

                // Selection is by exact card Name string, so a card whose name differs from every
                // case falls through to the generic shot.
                switch (cardDesc.Name)
                {
                    case "Vision":
                    case "VisionUncannyAvengersVision":
                        {
                            Slot centerSlot = null;

                            // The deltas are start minus target on each axis, so a move toward
                            // higher columns gives a negative deltaColumn.
                            int deltaColumn = startSlot.Column - targetSlot.Column;
                            int deltaRow = startSlot.Row - targetSlot.Row;

                            // A center slot is looked up only when the move spans more than one
                            // column or row; adjacent moves leave it null. Halving truncates
                            // toward zero. From column 0 to column 3 the delta is -3, so dc = 1
                            // and the center is one column from the start toward the target. A
                            // move from 0 to 2 also gives dc = 1.
                            if (Mathf.Abs(deltaColumn) > 1 || Mathf.Abs(deltaRow) > 1)
                            {
                                int dc = -deltaColumn / 2;
                                int dr = -deltaRow / 2;
                                centerSlot = BattlefieldModule.GetRelativeSlot(startSlot, dc, dr);
                            }

                            return new VisionMoveCharacterShot(exec, duel, startSlot, targetSlot, centerSlot);
                        }
                    case "RhinoAlekseiMikhailovichSytsevich": return new RhinoMoveCharacterShot(exec, duel, startSlot, targetSlot);
                    case "SpeedThomasShepherd": return new SpeedMoveCharacterShot(exec, duel, startSlot, targetSlot);
                    case "VultureAdrianToomes": return new VultureMoveCharacterShot(exec, duel, startSlot, targetSlot);
                }
            }

            return new MoveCharacterShot(duel, exec.CardID, exec.StartSlotEnum, exec.TargetSlotEnum, exec.IsMessaging, exec.GetResourceCount);
        }

        [Shot]
        PresentationShotBase OnHandle(EliminationMoveCharacter exec, Duel duel)
        {
            return new EliminationMoveCharacterShot(duel, exec.CardID, exec.StartSlotEnum, exec.TargetSlotEnum, exec.IsMessaging, exec.GetResourceCount);
        }

        [Shot]
        PresentationShotBase OnHandle(SetCharacterGradientParallel execution, Duel duel)
        {
            // If the shared exhausted presentation data is missing, no gradient shot is made.
            var data = CardDataRepository.GetTriggerPresentationData("ExhaustedPresentation");
            if (data == null) return null;

            var controller = duel.GetController(execution.CardID);

            var shot = new SetCharacterGradientShot(data, execution.CardID, execution.GradientType, execution.IsTurnOn);
            // The group name carries the controller, so each player's exhausted-character shots
            // form their own PlayParallel group instead of one group shared by both sides.
            shot.ShotGroupName = $"ExhaustedCharacter{controller}";
            shot.ShotGroupType = ShotGroupType.PlayParallel;
            return shot;
        }

        [Shot]
        PresentationShotBase OnHandle(SetCharacterGradient execution, Duel duel)
        {
            var data = CardDataRepository.GetTriggerPresentationData("ExhaustedPresentation");
            // This uses the same data lookup as the parallel handler, but the shot is given no
            // group name or group type here.
            if (data == null) return null;

            return new SetCharacterGradientShot(data, execution.CardID, execution.GradientType, execution.IsTurnOn);
        }

        [Shot]
        PresentationShotBase OnHandle(PlayCutscene execution, Duel duel)
        {
            return new PlayCutsceneShot(duel, execution.Type, execution.DialogueKey, execution.JsonString, execution.Parameters);
        }

        [Shot]
        PresentationShotBase OnHandle(PlayCutsceneNow execution, Duel duel)
        {
            return new PlayCutsceneNowShot(execution.Type, execution.JsonString, execution.Parameters);
        }

        [Shot]
        PresentationShotBase OnHandle(RecoverSnapshot execution, Duel duel)
        {
            return new RecoverSnapshotShot
            (
                duel,
                execution.MyPlayerSnapshotResult,
                execution.OpponentPlayerSnapshotResult,
                execution.BattlefieldSnapshotResult,
                execution.DuelValueSnapshotResult
            );
        }

        [Shot]
        PresentationShotBase OnHandle(RemoveCharacter execution, Duel duel)
        {
            return new RemoveCharacterShot(execution.CardId, execution.SlotEnum, true);
        }

        [Shot]
        PresentationShotBase OnHandle(RemoveCondition execution, Duel duel)
        {
            return new RemoveConditionShot(execution.CardId, execution.ConditionId);
        }

        [Shot]
        PresentationShotBase OnHandle(RemoveUsedZoneCard execution, Duel duel)
        {
            return new RemoveUsedZoneCardShot(execution.PlayerNo, execution.CardId);
        }

        [Shot]
        PresentationShotBase OnHandle(SetCharacterBaseAtk execution, Duel duel)
        {
            return new SetCharacterBaseAtkShot(execution.CardId, execution.BaseAtk);
        }

        [Shot]
        PresentationShotBase OnHandle(SetCharacterAtk execution, Duel duel)
        {
            // The current-attack change reuses the base-attack shot type and passes the modified
            // attack as an extra argument.
            return new SetCharacterBaseAtkShot(execution.CardId, execution.Atk, execution.ModifiedAtk);
        }

        [Shot]
        PresentationShotBase OnHandle(SetCharacterController execution, Duel duel)
        {
            return new SetCharacterControllerShot(duel.FindCardDesc(execution.CardId), execution.NewController, execution.IsPresentation);
        }

        [Shot]
        PresentationShotBase OnHandle(SetCharacterHp execution, Duel duel)
        {
            // HasShot gates this and the next two character Hp handlers. When it is false they
            // return null and nothing plays.
            return execution.HasShot ?
                new SetCharacterHpShot(execution.CardId, execution.ResultHp, execution.ModifiedHp, execution.HasFloatingMessage) :
                null;
        }

        [Shot]
        PresentationShotBase OnHandle(SetCharacterBaseHp execution, Duel duel)
        {
            return execution.HasShot ? new SetCharacterBaseHpShot(execution.CardId, execution.BaseHp) : null;
        }

        [Shot]
        PresentationShotBase OnHandle(SetCharacterMaxHp execution, Duel duel)
        {
            // A max-Hp change is shown with the trigger Hp shot, which receives only the resulting
            // Hp.
            return execution.HasShot ? new SetCharacterHPbyTriggerShot(execution.CardId, execution.ResultHp) : null;
        }

        [Shot]
        PresentationShotBase OnHandle(SetCondition execution, Duel duel)
        {
            return new SetConditionShot(duel, execution.TargetCardId, execution.Condition);
        }

        [Shot]
        PresentationShotBase OnHandle(SetPlayerCondition execution, Duel duel)
        {
            return new SetPlayerConditionShot(execution.PlayerNo);
        }

        [Shot]
        PresentationShotBase OnHandle(SetAreaCondition execution, Duel duel)
        {
            return new SetAreaConditionShot(duel, execution.Condition);
        }

        [Shot]
        PresentationShotBase OnHandle(SetDuelFlag execution, Duel duel)
        {
            return new SetDuelFlagShot(execution.Flag, execution.Value);
        }

        [Shot]
        PresentationShotBase OnHandle(SetDuelFlagQueue execution, Duel duel)
        {
            return new SetDuelFlagQueueShot(duel, execution.Flag, execution.Value);
        }

        [Shot]
        PresentationShotBase OnHandle(SetLeaderMaxHp execution, Duel duel)
        {
            return new SetLeaderMaxHpbyTriggerShot(execution.PlayerNo, execution.ResultHp);
        }

        [Shot]
        PresentationShotBase OnHandle(SetLeaderHideHp execution, Duel duel)
        {
            return new SetLeaderHideHpShot(execution.PlayerNo, execution.Active);
        }

        [Shot]
        PresentationShotBase OnHandle(SetLeaderMaxHpByLeaderAblity execution, Duel duel)
        {
            // The leader object is fetched from the battlefield module when the shot is built. All
            // of these shots share one fixed group name and the PlayParallel group type.
            var leader = this.BattlefieldModule.GetLeader(execution.PlayerNo);
            var shot = new SetLeaderMaxHpByLeaderAblityShot(execution.PlayerNo, execution.ResultHp, execution.AdditionalHp, leader);

            shot.ShotGroupName = "SetLeaderMaxHpByLeaderAblity";
            shot.ShotGroupType = ShotGroupType.PlayParallel;
            return shot;
        }

        [Shot]
        PresentationShotBase OnHandle(SetPhase execution, Duel duel)
        {
            // Draw, every-turn trigger and main phase have dedicated shots. Any other phase uses
            // the generic shot with the execution's own delay.
            switch (execution.Phase)
            {
                case Phase.DrawPhase: return new SetDrawPhaseShot(execution.PlayerNo, duel.MyPlayerNo == execution.PlayerNo);
                case Phase.EveryTurnTriggerPhase:
                    {
                        // The every-turn trigger shot waits for the radar presentation's duration.
                        // When turn announcements are disabled, the delay stays 0.
                        float delay = 0;
                        if (duel.HasFlag(DuelFlag.DisableTurnAnnouncement) == false)
                        {
                            delay = PresentationDataRepository.Data.BattlefieldRadar.Duration;
                        }
                        return new SetEveryTurnTrigerPhaseShot(execution.PlayerNo, delay);
                    }
                case Phase.MainPhase: return new SetMainPhaseShot(execution.PlayerNo);
                default: return new SetPhaseShot(execution.PlayerNo, execution.Phase, execution.Delay);
            }
        }

        [Shot]
        PresentationShotBase OnHandle(SetTurn execution, Duel duel)
        {
            // Either flag suppresses the turn presentation. The shot is still created and is told
            // through this flag to stay quiet; the turn side handler below works the same way.
            bool disablePresentation = duel.HasFlag(DuelFlag.DisableTurnAnnouncement) || duel.HasFlag(DuelFlag.DisableTurnHud);
            return new SetTurnShot(execution.Turn, disablePresentation);
        }

        [Shot]
        PresentationShotBase OnHandle(SetResourceTurn execution, Duel duel)
        {
            // Resource turn changes never produce a shot.
            return null;
        }

        [Shot]
        PresentationShotBase OnHandle(SetTurnSide execution, Duel duel)
        {
            bool disablePresentation = duel.HasFlag(DuelFlag.DisableTurnAnnouncement) || duel.HasFlag(DuelFlag.DisableTurnHud);
            // The shot gets the new side, whether that side is the local player's, and the
            // suppression flag.
            return new SetTurnSideShot(execution.PlayerNo, execution.PlayerNo == duel.MyPlayerNo, disablePresentation);
        }

        [Shot]
        PresentationShotBase OnHandle(SlotMatch execution, Duel duel)
        {
            return new SlotMatchShot(duel, execution.P1Matched, execution.P2Matched, execution.P1Danger, execution.P2Danger);
        }

        [Shot]
        PresentationShotBase OnHandle(UseActionCard execution, Duel duel)
        {
            var card = duel.FindCardDesc(execution.CardId);
            // Both action-card handlers build the same shot type from the card description, the
            // player and the reusable and show-center flags.
            return new UseActionCardShot(duel, execution.PlayerNo, card, execution.IsReusable, execution.IsShowCenter);
        }

        [Shot]
        PresentationShotBase OnHandle(UseActionCardFromLibrary execution, Duel duel)
        {
            var card = duel.FindCardDesc(execution.CardId);
            return new UseActionCardShot(duel, execution.PlayerNo, card, execution.IsResuable, execution.IsShowCenter);
        }

        [Shot]
        PresentationShotBase OnHandle(DrawCardScript execution, Duel duel)
        {
            // The method group FindCardDesc does the same as the lambda in DrawCard. Unlike
            // DrawCard, the opponent's full script shot gets no IsReplaced flag.
            var cards = execution.CardIdList.Select(duel.FindCardDesc).ToList();
            if (duel.HasFlag(DuelFlag.SimpleDrawCard) == false)
            {
                if (execution.PlayerNo == duel.MyPlayerNo)
                    return new AddMyCardShotScript(cards, execution.LibraryCount);
                else
                    return new AddEnemyCardShotScript(cards, execution.LibraryCount);
            }
            else
            {
                if (execution.PlayerNo == duel.MyPlayerNo)
                    return new AddMyHandCardShot(cards);
                else
                    return new AddEnemyHandCardShot(cards.Count);
            }
        }

        [Shot]
        PresentationShotBase OnHandle(SetLibraryTopScript execution, Duel duel)
        {
            return new SetLibraryTopShotScript();
        }

        [Shot]
        PresentationShotBase OnHandle(RecruitCharacterScript execution, Duel duel)
        {
            var card = duel.FindCardDesc(execution.CardId);
            // The == chain groups left to right, so its last test is (true == IsQuickRecruit) ==
            // false, meaning not a quick recruit. A non-token card played from hand that is not a
            // quick recruit gets the regular recruit shot with resource count 0 and the
            // execution's Option. Tokens, recruits not from hand and quick recruits get the script
            // shot, which also receives the wave order.
            if (card.IsToken == false && execution.IsOnHand && true == execution.IsQuickRecruit == false)
            {
                return new RecruitCharacterShot
                (
                    duel,
                    card.Controller,
                    execution.SlotEnum,
                    card,
                    0,
                    execution.Option
                );
            }
            else
            {
                var shot = new RecruitCharacterScriptShot(duel, execution.SlotEnum, card, execution.IsQuickRecruit, execution.WaveOrder);

                return shot;
            }
        }

        [Shot]
        PresentationShotBase OnHandle(SetRecruitOption execution, Duel duel)
        {
            return new SetRecruitOptionShot(execution.SlotEnum, execution.Option, execution.IsCharacter);
        }

        [Shot]
        PresentationShotBase OnHandle(ShowMissionStartPopup execution, Duel duel)
        {
            return new ShowMissionStartPopupShot();
        }

        [Shot]
        PresentationShotBase OnHandle(StartWave execution, Duel duel)
        {
            return new StartWaveShot(execution.MissionText, execution.StageNumberText, execution.WaveNumber);
        }

        [Shot]
        PresentationShotBase OnHandle(UpdateNoticeCount execution, Duel duel)
        {
            // triggerUsable becomes true if any trigger data for the card's name has the
            // EnterTheBattlefield type. A null card or a null trigger list leaves it false.
            bool triggerUsable = false;

            if (execution.Card != null)
            {
                var triggerDatas = duel.TriggerTable.GetTriggerDatas(execution.Card.Name);

                if (triggerDatas != null)
                {
                    foreach (var data in triggerDatas)
                    {
                        // The |= keeps a true once it is set, so later entries with other trigger
                        // types cannot clear it.
                        triggerUsable |= data.Trigger == TriggerType.EnterTheBattlefield;
                    }
                }
            }

            return new UpdateNoticeShot(execution.PlayerNo, execution.SlotEnum, execution.NoticeCount, execution.Card, triggerUsable, execution.Option);
        }

        [Shot]
        PresentationShotBase OnHandle(UpdateRecruitNoticeCount execution, Duel duel)
        {
            // The cast selects the UpdateNoticeCount overload at compile time, so recruit notices
            // share that handler's trigger check and shot.
            return OnHandle(execution as UpdateNoticeCount, duel);
        }

        [Shot]
        PresentationShotBase OnHandle(UpdateSlotLock execution, Duel duel)
        {
            return new UpdateSlotLockShot(execution.SlotEnum, execution.IsLocked);
        }

        [Shot]
        PresentationShotBase OnHandle(DropCosmicCube execution, Duel duel)
        {
            return new DropCosmicCubeShot(execution.SlotEnum, execution.State, execution.ShardCount, execution.CreateImmediately);
        }

        [Shot]
        PresentationShotBase OnHandle(DropLoot execution, Duel duel)
        {
            return new DropLootShot(execution.PlayerNo, execution.SlotEnum, execution.LootId, execution.ItemCount);
        }

        [Shot]
        PresentationShotBase OnHandle(RecoverLoot execution, Duel duel)
        {
            return new RecoverLootShot(execution.SlotEnum, execution.LootId, execution.ItemCount);
        }

        [Shot]
        PresentationShotBase OnHandle(ConsumeLoot execution, Duel duel)
        {
            return new ConsumeLootShot(execution.PlayerNo, execution.SlotEnum, execution.LootId, execution.ItemCount);
        }

        [Shot]
        PresentationShotBase OnHandle(SetCosmicCubeConditionCount execution, Duel duel)
        {
            // Cube condition count changes are shown only when the execution is flagged for
            // presentation.
            if (execution.IsPresentation)
                return new SetCosmicCubeConditionCountShot(execution.SlotEnum, execution.Count);
            return null;
        }

        [Shot]
        PresentationShotBase OnHandle(UpdateWaveProgress execution, Duel duel)
        {
            return new UpdateWaveShot(execution.TurnProgress, execution.ClearProgress, execution.FailedProgress);
        }

        [Shot]
        PresentationShotBase OnHandle(RemoveAreaCondition execution, Duel duel)
        {
            return new RemoveAreaConditionShot(duel, execution.ConditionId);
        }

        [Shot]
        PresentationShotBase OnHandle(SetLeaderHp execution, Duel duel)
        {
            // Hp changes not flagged for presentation return null. Recovery effects get their own
            // shot type, and both shot types receive the new Hp and the damage value.
            if (execution.IsPresentation)
            {
                if (execution.IsRecoveryEffect)
                    return new SetLeaderHpRecoveryShot(execution.PlayerNo, execution.Hp, execution.Damage);
                else
                    return new SetLeaderHpShot(execution.PlayerNo, execution.Hp, execution.Damage);
            }
            return null;
        }
        [Shot]
        PresentationShotBase OnHandle(SetLeaderHpByChallengePenalty execution, Duel duel)
        {
            return new SetLeaderHpByChallengePenaltyShot(execution.PlayerNo, execution.Hp, execution.Penalty);
        }

        [Shot]
        PresentationShotBase OnHandle(SetPlayerResourceCount execution, Duel duel)
        {
            return new SetPlayerResourceCountShot(execution.PlayerNo, execution.ResultResourceCount, execution.ChangeResourceCount, execution.FromSlotEnum, execution.IsMuteGetResourceVoice);
        }

        [Shot]
        PresentationShotBase OnHandle(SetPlayerMaxResourceCount execution, Duel duel)
        {
            return new SetPlayerMaxResourceCountShot(execution.PlayerNo, execution.ResourceMaxCount);
        }

        [Shot]
        PresentationShotBase OnHandle(SwapCharacter execution, Duel duel)
        {
            return new SwapCharacterShot(execution.StartCardId, execution.EndCardId, execution.StartSlotEnum, execution.EndSlotEnum);
        }

        [Shot]
        PresentationShotBase OnHandle(SetSynergy execution, Duel duel)
        {
            // The blitz-mode check comes from the duel type. Synergy shots all share one group
            // name and play as a parallel group.
            var isBlitz = duel.DuelType.IsBlitzMode();
            var shot = new SetSynergyShot(execution.CardId, execution.SynergyCount, execution.PlayerNo, execution.CollectionTeam, execution.IsIncrease, isBlitz);

            shot.ShotGroupName = "SetSynergy";
            shot.ShotGroupType = ShotGroupType.PlayParallel;
            return shot;
        }


        [Shot]
        PresentationShotBase OnHandle(BriefingMissionInfo execution, Duel duel)
        {
            return new BriefingMissionInfoShot(execution.briefingText, execution.briefingTextKey, execution.isStart);
        }

        [Shot]
        PresentationShotBase OnHandle(EnhanceAttackAndHpExecution execution, Duel duel)
        {
            return new EnhanceAttackAndHpShot(execution.CardId, execution.HpEnhance, execution.AttackEnhance);
        }

        [Shot]
        PresentationShotBase OnHandle(ChangeLeader execution, Duel duel)
        {
            // enemyTurn is true when the leader change belongs to the opponent. When HasShot is
            // false, the result is null regardless of its value.
            var enemyTurn = execution.PlayerNo != duel.MyPlayerNo;
            if (execution.HasShot == false)
                return null;
            return new ChangeLeaderShot(execution.PlayerNo, execution.LeaderName, enemyTurn, execution.LeaderDescKey);
        }

        [Shot]
        PresentationShotBase OnHandle(AddPresentationDurationScript execution, Duel duel)
        {
            return new AddPresentationDurationShot(execution.duration);
        }

        [Shot]
        PresentationShotBase OnHandle(SpawnLeader execution, Duel duel)
        {
            return new SpawnLeaderShot(execution.playerNo);
        }

        [Shot]
        PresentationShotBase OnHandle(SetSlotEffectScript execution, Duel duel)
        {
            return new SetSlotEffectShot(execution.SlotEnums, execution.SlotFloorEffect);
        }

        [Shot]
        PresentationShotBase OnHandle(ShowEffectScript execution, Duel duel)
        {
            return new ShowEffectShot(execution.EffectName);
        }

        [Shot]
        PresentationShotBase OnHandle(HideEffectScript execution, Duel duel)
        {
            return new HideEffectShot(execution.EffectName);
        }

        [Shot]
        PresentationShotBase OnHandle(SetBillboardEffectScript execution, Duel duel)
        {
            return new SetBillboardEffectShot(execution.SlotEnum, execution.EffectName);
        }

        [Shot]
        PresentationShotBase OnHandle(SetObjectiveController execution, Duel duel)
        {
            return new SetObjectiveControllerShot(execution.type, execution.textKey, execution.text, execution.isShow);
        }

        [Shot]
        PresentationShotBase OnHandle(ChangeBackGoundImg execution, Duel duel)
        {
            return new ChangeBackGroundImgShot(execution.BgName);
        }

        [Shot]
        PresentationShotBase OnHandle(DebugOutScript execution, Duel duel)
        {
            return new DebugOutShot(execution.DebugString);
        }

        [Shot]
        PresentationShotBase OnHandle(ReportFunnel execution, Duel duel)
        {
            return new ReportFunnelShot(execution.FunnelInfo);
        }

        [Shot]
        PresentationShotBase OnHandle(SetSlotCondition execution, Duel duel)
        {
            return new SetSlotConditionShot(execution.SlotEnum, execution.SlotCondition);
        }

        [Shot]
        PresentationShotBase OnHandle(RemoveSlotCondition execution, Duel duel)
        {
            return new RemoveSlotConditionShot(execution.SlotEnum, execution.ConditionId);
        }

        [Shot]
        PresentationShotBase OnHandle(BlockAnotherActionScript execution, Duel duel)
        {
            return new BlockAnotherActionShot();
        }

        [Shot]
        PresentationShotBase OnHandle(SweepBattlefield execution, Duel duel)
        {
            return new SweepBattlefieldShot(duel, execution.PlayerNo, execution.SlotResourcePair);
        }

        [Shot]
        PresentationShotBase OnHandle(PlayCharacterHitEffect execution, Duel duel)
        {
            var targets = new List<Slot>();

            foreach (var target in execution.Targets)
            {
                // Only slot and character targets are collected, each mapped from its SlotEnum
                // value to a battlefield slot. Other target types add nothing, so the list can be
                // empty.
                if (target.TargetType == TargetInfo.Type.Slot || target.TargetType == TargetInfo.Type.Character)
                    targets.Add(BattlefieldModule.GetSlot(target.SlotEnum.Value));
            }

            return new PlayCharacterHitEffectShot(targets);
        }

        /// <summary>
        /// Plain trigger executions produce no shot here. Condition and hand-card trigger
        /// executions are routed to TriggerShotFactory further down.
        /// </summary>
        [Shot]
        PresentationShotBase OnHandle(TriggerExecution execution, Duel duel)
        {
            return null;
        }

        [Shot]
        PresentationShotBase OnHandle(StartTurnTimer execution, Duel duel)
        {
            // The timer shot is told whether the current turn side belongs to the local player.
            return new StartTurnTimerShot(duel.MyPlayerNo == duel.TurnSide, execution.TurnTime);
        }

        [Shot]
        PresentationShotBase OnHandle(RestartTurnTimer execution, Duel duel)
        {
            // Restarts are shown only for the local player's timer. The opponent's restarts yield
            // null.
            if (execution.PlayerNo == duel.MyPlayerNo)
                return new RestartTurnTimerShot(duel.MyPlayerNo == duel.TurnSide, execution.TimeLeft);
            return null;
        }
        [Shot]
        PresentationShotBase OnHandle(CustomizeBattleLineAttack execution, Duel duel)
        {
            return new CustomizeBattleLineAttackShot(execution.UseLeaderPopup, execution.UseGroupPanel, execution.UseSideCutIn, execution.UseLastCutIn, execution.Active);
        }

        [Shot]
        PresentationShotBase OnHandle(SetCustomPresentation execution, Duel duel)
        {
            return new SetCustomPresentationShot(execution.PresentationType, duel);
        }

        [Shot]
        PresentationShotBase OnHandle(SetLeaderIgnoreDamage execution, Duel duel)
        {
            if (execution.IsPresentation)
            {
            }
            return null;
        }

        [Shot]
        PresentationShotBase OnHandle(SetLeaderIgnoreConsumeResource execution, Duel duel)
        {
            if (execution.IsPresentation)
            {
            }
            return null;
        }

        [Shot]
        PresentationShotBase OnHandle(SetHandCardCost execution, Duel duel)
        {
            return new SetHandCardCostShot(execution.PlayerNo, execution.CardId, execution.Cost);
        }

        [Shot]
        PresentationShotBase OnHandle(SetAreaConditionEffectCharacter execution, Duel duel)
        {
            return new SetAreaConditionEffectCharacterShot(execution.ConditionId, execution.CardId, execution.IsAdd);
        }

        [Shot]
        PresentationShotBase OnHandle(ConditionTriggerExecution execution, Duel duel)
        {
            // Executions without a source card name yield null. All others are passed to the
            // TriggerShotFactory module, which is looked up on every call.
            if (execution.SourceCardName.IsNullOrEmpty())
            {
                return null;
            }
            var factory = GameSystem.FindModule<TriggerShotFactory>();
            return factory.CreateShot(execution, duel);
        }

        [Shot]
        PresentationShotBase OnHandle(HandCardCardAvailableUIExecution execution, Duel duel)
        {
            if (execution.SourceCardId == -1)   //손패에 있는 특정 카드가 아닌데 이 Execution을 탔을 이유가 없음 -> 사용 불가
                return null;

            // Hand-card availability shots are built by the same TriggerShotFactory module as
            // condition triggers.
            var factory = GameSystem.FindModule<TriggerShotFactory>();
            return factory.CreateShot(execution, duel);
        }

        [Shot]
        PresentationShotBase OnHandle(HandCardTriggerUIExecution execution, Duel duel)
        {
            return null;
        }

        [Shot]
        PresentationShotBase OnHandle(DebugInfoExecution execution, Duel duel)
        {
            return null;
        }

        [Shot]
        PresentationShotBase OnHandle(TransformCharacter execution, Duel duel)
        {
            return new TransformCharacterShot
            (
                execution.TargetCharacterId,
                duel.FindCardDesc(execution.TransformCardId),
                execution.Attack,
                execution.ModifeidAttack,
                execution.Hp,
                execution.ModifeidHp,
                execution.TargetSlotEnum
            );
        }

        [Shot]
        PresentationShotBase OnHandle(RemoveLibraryCard execution, Duel duel)
        {
            // IsShot gates the library removal, and the card description is resolved only when the
            // shot is built.
            if (execution.IsShot)
                return new RemoveLibraryCardShot(execution.PlayerNo, duel.FindCardDesc(execution.CardId));
            return null;
        }

        [Shot]
        PresentationShotBase OnHandle(RecoverHandWhenUseCardActionFail execution, Duel duel)
        {
            var card = duel.FindCardDesc(execution.CardId);

            return new RecoverHandWhenUseCardActionFailShot(execution.PlayerNo, card);
        }

        [Shot]
        PresentationShotBase OnHandle(SendTriggerEventCardInfo execution, Duel duel)
        {
            return null;
        }

        [Shot]
        PresentationShotBase OnHandle(FireColumnSlots execution, Duel duel)
        {
            var targets = new List<Slot>();

            // Gathers every slot in the execution's column that holds a character, in the order
            // ForEachSlot visits them.
            this.BattlefieldModule.ForEachSlot(slot =>
            {
                if (slot.Column == execution.Column && slot.Character != null)
                    targets.Add(slot);
            });

            // The origin index is the column itself when Reverse is set, and the column plus 9
            // otherwise. Column 2 gives index 2 when reversed and 11 when not.
            var originSlotIndex = execution.Column;
            if (execution.Reverse == false)
                originSlotIndex += 9;

            var originSlot = this.BattlefieldModule.GetSlotBySlotIndex(originSlotIndex);

            // Targets are ordered by squared distance to the origin, nearest first; skipping the
            // square root does not change the order. With an origin at row 0, a same-column slot
            // at row 1 scores 1 and one at row 3 scores 9. List.Sort is unstable, so slots at
            // equal distance have no fixed order.
            targets.Sort((x, y) =>
            {
                float distanceX = Mathf.Pow(Mathf.Abs(originSlot.Column - x.Column), 2) + Mathf.Pow(Mathf.Abs(originSlot.Row - x.Row), 2);
                float distanceY = Mathf.Pow(Mathf.Abs(originSlot.Column - y.Column), 2) + Mathf.Pow(Mathf.Abs(originSlot.Row - y.Row), 2);
                if (distanceX < distanceY) return -1;
                else if (distanceX > distanceY) return 1;
                return 0;
            });

            var data = CardDataRepository.GetTriggerPresentationData("GhostRiderJohnathonBlaze");
            // The shot receives the trigger data, null as its second argument, the sorted targets,
            // the origin slot and the Reverse flag.
            return new GhostRiderTriggerShot(data, null, targets, originSlot, execution.Reverse);
        }

        [Shot]
        PresentationShotBase OnHandle(PlayLeaderHitScript execution, Duel duel)
        {
            return new PlayLeaderHitShot(execution.PlayerNo);
        }

        [Shot]
        PresentationShotBase OnHandle(ShowTriggerBattleLogByIndex execution, Duel duel)
        {
            return new ShowTriggerBattleLogByIndexShot(execution.CardName, execution.Index);
        }

        [Shot]
        PresentationShotBase OnHandle(ExileAfterKnockOut exec, Duel duel)
        {
            if (false == exec.ShowPresentation) return null;

            var cardDesc = duel.FindCardDesc(exec.CardId);
            return new ExileAfterKnockOutShot(cardDesc);
        }

        [Shot]
        PresentationShotBase OnHandle(LeaderDamagedPresentation exec, Duel duel)
        {
            // Both leaders are fetched before the switch. Only one presentation name builds a
            // shot, which receives the opposite player's leader before the target's leader. Every
            // other name yields null.
            var leader = this.BattlefieldModule.GetLeader(exec.TargetPlayerNo);
            var enemyLeader = this.BattlefieldModule.GetLeader(exec.TargetPlayerNo.GetOppositePlayerNo());

            switch (exec.PresentationName)
            {
                case "Nightmare":
                    var data = CardDataRepository.GetTriggerPresentationData("NightmareSetLeaderHpHalf");
                    return new NightmareSetLeaderHpHalfTriggerShot(data, enemyLeader, leader);
                default:
                    return null;
            }
        }

        [Shot]
        PresentationShotBase OnHandle(SetAIPanelty exec, Duel duel)
        {
            return new SetAIPaneltyShot();
        }

        [Shot]
        PresentationShotBase OnHandle(RecordBattleLineAttackDuelLog exec, Duel duel)
        {
            // Here, and in the discard log below, ownership is decided by the battlefield module's
            // MyPlayerNo rather than by duel.MyPlayerNo.
            var isMine = this.BattlefieldModule.MyPlayerNo == exec.PlayerNo;
            return new RecordBattleLineAttackDuelLogShot(exec.PlayerNo, isMine, exec.CardNameList, exec.Damage);
        }

        [Shot]
        PresentationShotBase OnHandle(RecordDiscardDuelLog exec, Duel duel)
        {
            var isMine = this.BattlefieldModule.MyPlayerNo == exec.PlayerNo;
            return new RecordDiscardDuelLogShot(exec.PlayerNo, isMine, exec.CardNameList, exec.IsVisualized);
        }

        [Shot]
        PresentationShotBase OnHandle(DirectLeaderAttack execution, Duel duel)
        {
            // The flag is true when the execution's player is the local player.
            var isDefender = (execution.PlayerNo == duel.MyPlayerNo);

            return new DirectLeaderAttackShot(execution.CombatPerSlotLeaderResult, isDefender);
        }

        [Shot]
        PresentationShotBase OnHandle(ShowOpponentLeader execution, Duel duel)
        {
            return new ShowOpponentLeaderShot();
        }

        [Shot]
        PresentationShotBase OnHandle(OpenInfinityRewardPopup execution, Duel duel)
        {
            return new OpenInfinityRewardPopupShot(execution.StageId);
        }

        [Shot]
        PresentationShotBase OnHandle(ShowOpponentInitialDraw execution, Duel duel)
        {
            // The opponent's current hand and library count are read from duel state, not from the
            // execution. The shot therefore shows the hand as it stands when this handler runs.
            var opponentPlayerNo = duel.MyPlayerNo.GetOppositePlayerNo();
            var opponentPlayer = duel.GetPlayer(opponentPlayerNo);
            var cards = opponentPlayer.GetHand().GetCardList();
            var deckCount = opponentPlayer.GetLibrary().Count;

            if (duel.HasFlag(DuelFlag.SimpleDrawCard) == false)
                return new AddEnemyCardShot(cards, deckCount);
            else
                return new AddEnemyHandCardShot(cards.Count);
        }

        [Shot]
        PresentationShotBase OnHandle(InitializeHandCardExecution execution, Duel duel)
        {
            // Ids are resolved in order with no side check. The simple-draw variant also uses the
            // local player's hand shot.
            var cardsId = execution.CardIdList;
            var cards = new List<CardDesc>();

            foreach (var cardId in cardsId)
            {
                cards.Add(duel.FindCardDesc(cardId));
            }

            if (duel.HasFlag(DuelFlag.SimpleDrawCard) == false)
                return new InitializeHandCardExecutionShot(cards);
            else
                return new AddMyHandCardShot(cards);
        }

        [Shot]
        PresentationShotBase OnHandle(SetCharacterStandbyMark execution, Duel duel)
        {
            // Returns null if the standby data is missing or the card is not found in any
            // battlefield slot. Otherwise, the slot's owner decides isMe.
            var data = CardDataRepository.GetTriggerPresentationData("StandbyPresentation");
            if (data == null)
                return null;

            var slotData = duel.Battlefield.FindSlot(execution.CardId);
            if (slotData == null)
                return null;

            var slot = this.BattlefieldModule.GetSlot(slotData.SlotEnum);

            bool isMe = duel.MyPlayerNo == slotData.PlayerNo;
            return new SetCharacterStandbyMarkShot(data, slot, execution.CardId, execution.IsSet, isMe);
        }

        [Shot]
        PresentationShotBase OnHandle(ShowWaitOpponent execution, Duel duel)
        {
            return new ShowWaitOpponentShot();
        }

        [Shot]
        PresentationShotBase OnHandle(DisableWaitOpponent execution, Duel duel)
        {
            return new DisableWaitOpponentShot();
        }

        [Shot]
        PresentationShotBase OnHandle(SetCardPortal execution, Duel duel)
        {
            var cardIds = execution.CardIdList;
            var cards = new List<CardDesc>();
            // Ids whose lookup returns null are skipped, so the shot's list can be shorter than
            // the id list. The reset handler below filters the same way.
            foreach (var cardId in cardIds)
            {
                var card = duel.FindCardDesc(cardId);
                if (card != null)
                {
                    cards.Add(card);
                }
            }

            return new SetCardPortalShot(execution.Player, cards);
        }

        [Shot]
        PresentationShotBase OnHandle(RemoveCharacterFromCardPortal execution, Duel duel)
        {
            return new RemoveCharacterFromCardPortalShot(execution.PlayerNo, execution.CardName);
        }

        [Shot]
        PresentationShotBase OnHandle(BlitzCombat execution, Duel duel)
        {
            // Blitz combat gets the local player number and the whole result list in one shot.
            return new BlitzCombatShot(duel.MyPlayerNo, execution.CombatResultList);
        }

        [Shot]
        PresentationShotBase OnHandle(StartBlitzTimer execution, Duel duel)
        {
            return new StartBlitzTimerShot(execution.PlayerNo, execution.Time, execution.ShowTimer, execution.StopAction);
        }

        [Shot]
        PresentationShotBase OnHandle(EndBlitzDuelBothLose execution, Duel duel)
        {
            return new EndBlitzDuelBothLoseShot();
        }

        [Shot]
        PresentationShotBase OnHandle(PlayBlitzEntrancePresentation execution, Duel duel)
        {
            return new PlayBlitzEntrancePresentationShot();
        }

        [Shot]
        PresentationShotBase OnHandle(ResetCardPortal execution, Duel duel)
        {
            var cardIds = execution.CardIdList;
            var cards = new List<CardDesc>();
            foreach (var cardId in cardIds)
            {
                var card = duel.FindCardDesc(cardId);
                if (card != null)
                {
                    cards.Add(card);
                }
            }

            return new ResetCardPortalShot(execution.PlayerNo, cards);
        }

        [Shot]
        PresentationShotBase OnHandle(UseBlitzActionCard execution, Duel duel)
        {
            var card = duel.FindCardDesc(execution.CardId);
            return new UseBlitzActionCardShot(duel, execution.PlayerNo, card);
        }

        [Shot]
        PresentationShotBase OnHandle(ActionCardTauntExecution execution, Duel duel) =>
            null;

        [Shot]
        PresentationShotBase OnHandle(SendDirectLeaderAttackTargetSlotEnums execution, Duel duel)
        {
            // isMe compares the execution's player with the local player before the slot list is
            // passed on.
            var isMe = duel.MyPlayerNo == execution.PlayerNo;
            return new EnergyLightDownShot(isMe, execution.SlotEnums);
        }

        [Shot]
        PresentationShotBase OnHandle(UnsetPlayerFlag execution, Duel duel)
        {
            return new UnsetPlayerFlagShot(execution.PlayerNo, execution.Flag);
        }

        [Shot]
        PresentationShotBase OnHandle(AddCardToLibraryFromUsedZone execution, Duel duel)
        {
            // The used-zone-to-library move is shown only when the execution asks for it.
            if (execution.ShowPresentation)
            {
                return new AddCardToLibraryFromUsedZoneShot(duel, execution.PlayerNo, execution.CardIds);
            }
            return null;
        }

        [Shot]
        PresentationShotBase OnHandle(SetStackCosmicExplosionValue execution, Duel duel) =>
            null;

        [Shot]
        PresentationShotBase OnHandle(ShowRibbonMessageScript execution, Duel duel)
        {
            return new ShowRibbonMessageShot(execution.Text, duel);
        }

        [Shot]
        PresentationShotBase OnHandle(DropReward execution, Duel duel)
        {
            // A reward plays only for the local player, only with a non-negative KO index, and
            // only when the reward module builds presentation data for the card name, rarity and
            // index. Each failed check returns null before a shot is built.
            if (execution.PlayerNo != duel.MyPlayerNo)
                return null;

            if (execution.KoIndexPerRarity < 0)
                return null;

            var card = duel.FindCardDesc(execution.CardId);

            var module = GameSystem.FindModule<DropRewardModule>();
            var presentationData = module.CreateDropRewardPresentationData(card.Name, execution.CardRarity, execution.KoIndexPerRarity);
            if (presentationData == null)
                return null;

            // The reward shot is anchored at the battlefield slot named by the execution's
            // SlotEnum.
            var slot = BattlefieldModule.GetSlot(execution.SlotEnum);
            return new DropRewardShot(slot, presentationData);
        }

        [Shot]
        PresentationShotBase OnHandle(SkipInfinityScript execution, Duel duel)
        {
            return new InfinitySkipShot();
        }
    }
}
