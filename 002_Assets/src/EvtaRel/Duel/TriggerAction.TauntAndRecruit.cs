/*
 * Builds lists of IExecution steps for trigger effects of the partial TriggerAction class. The
 * effects cover action-card and battle-line taunts, attack and HP changes, random recruiting from
 * the hand or a synergy team, resource changes, and making hand cards unusable. Each method reads
 * the current Duel and numeric or keyword parameters from a dictionary keyed by ParamType names;
 * int.Parse throws on a missing key or non-numeric text. Most methods only queue executions for
 * the caller to run. Exceptions: ActionCardTauntAction and StormSummoning also rewrite the
 * caller's target list through ref, and BattleLineAttackDamageToTauntCharacter runs its damage
 * steps on a cloned duel while it builds the list. Random picks all draw from RANDOM.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvtaRel.Data;
using EvtaRel.Duel.Execution;
using UnityEngine;

namespace EvtaRel.Duel
{
    public static partial class TriggerAction
    {
        // -------------------------------
        // アクションカード挑発発動
        // -------------------------------
        // 第一段階の最初は、カード名で紐づける
        public static List<IExecution> ActionCardTauntAction(Duel duel,
            int sourceId,
            ref List<TargetInfo> targets)
        {
            // An empty list returned from any early exit means the taunt does nothing and the used
            // card keeps its original target.
            var executions = new List<IExecution>();

            // Guards the Peek below, so nothing is read when no used event card is pending.
            if (duel.UsedEventCardInfos.Count <= 0)
            {
                return executions;
            }

            // The newest entry is only read here; it is replaced later by queuing
            // DequeueUsedEventCardInfo followed by EnqueueUseEventCardInfo.
            var usedEventCardInfo = duel.UsedEventCardInfos.Peek();
            var cardId = usedEventCardInfo.cardId;

            // 現在アクションカード範囲発動中は何もしない
            var ownSlots = duel.Battlefield.GetCharacterSlots();
            // If any character already carries an ActionCardTauntCondition for this same card id,
            // the redirect for that card is already in place, so returning empty keeps it from
            // being redirected a second time.
            foreach (var ownSlot in ownSlots)
            {
                var character = ownSlot.GetCharacter();
                var taunt = character.GetCondition<ActionCardTauntCondition>();
                if (taunt != null && taunt.TauntAtionCardId == cardId)
                {
                    return executions;
                }
            }

            // sourceId is the taunting character; its slot supplies the player side and the slot
            // that the card gets moved to.
            var cardSlot = duel.Battlefield.FindSlot(sourceId);
            if (cardSlot == null)
            {
                return executions;
            }

            // Triggers are looked up by the played card's name, not its id.
            var cardName = duel.FindCardDesc(cardId).Name;

            var triggers = duel.TriggerTable.GetTriggerDatas(cardName);
            if (triggers != null)
            {
                foreach (var trigger in triggers)
                {
                    // Only EventCard triggers are considered; any other trigger type is skipped.
                    if (trigger.Trigger != TriggerType.EventCard)
                    {
                        continue;
                    }

                    // 単体選択であれば、Action時の選択
                    if (trigger.TargettingData.TargettingInfos[0].TargettingBase ==
                        TargettingBase.SelectedCharacter)
                    {
                        // targets is reassigned before the checks below, so the caller receives
                        // the action-card targets even when the method then breaks out and returns
                        // no executions.
                        targets = Targetting.GetActionCardTargets(duel,
                            cardId,
                            usedEventCardInfo.playerNo,
                            trigger,
                            usedEventCardInfo);
                        // Action発動時の状況
                        var actionEventCardSlot = duel.Battlefield.GetSlot(usedEventCardInfo.slotEnum.Value);
                        // The slot the card was originally used on; slotEnum.Value throws
                        // InvalidOperationException if the stored slot is null.
                        var actionCharacter = actionEventCardSlot.GetCharacter();
                        // Nothing to redirect when that slot is empty or already holds the
                        // taunting character.
                        if (actionCharacter == null || actionCharacter.CardId == sourceId)
                        {
                            break;
                        }
                        // Only the first targeting info of the trigger is inspected for filters.
                        var targetingInfo = trigger.TargettingData.TargettingInfos[0];

                        // 選択したスロットの指定があるか
                        var isCheckSlot = targetingInfo.Filters.Contains(TargettingFilter.SelectedSlot);
                        // ターゲットが味方も対象になっているか
                        var isCheckTeam = targetingInfo.Filters.Contains(TargettingFilter.Enemy) || targetingInfo.Filters.Contains(TargettingFilter.Character);
                        // 発動選択先は自キャラか
                        if (actionEventCardSlot.PlayerNo == cardSlot.PlayerNo)
                        {
                            // A redirect needs all three: the chosen slot is on the taunter's
                            // side, the filters include SelectedSlot, and they include Enemy or
                            // Character. For example, a card aimed at an ally of the taunter with
                            // filters SelectedSlot and Character is redirected; the same card
                            // without SelectedSlot is left alone.
                            if (isCheckSlot)
                            {
                                if (isCheckTeam)
                                {
                                    // Order matters: the pending entry is removed first, then the
                                    // replacement is queued, so the newest entry names the
                                    // taunter's slot.
                                    executions.Add(new DequeueUsedEventCardInfo(cardName));
                                    // The replacement keeps the player, card id and log flag, but
                                    // points at the taunter's slot and carries sourceId in place
                                    // of the original slot.
                                    usedEventCardInfo = new UsedEventCardInfo(usedEventCardInfo.playerNo,
                                        cardSlot.SlotEnum,
                                        sourceId,
                                        usedEventCardInfo.cardId,
                                        usedEventCardInfo.isShowBattleLog);

                                    executions.Add(new EnqueueUseEventCardInfo(usedEventCardInfo));
                                    // 影武者挑発を発動させたキャラの情報上書きし影武者を最新の発動キャラへ再セットする
                                    executions.Add(new ActionCardTauntExecution(cardSlot.GetCharacter().CardId, cardId, actionCharacter.CardId));
                                }
                            }
                        }
                    }
                    // Only the first EventCard trigger is handled, whatever its outcome.
                    break;
                }
            }

            // Executions are returned in the order dequeue, enqueue, taunt record.
            return executions;
        }

        // ---------------------------
        // バトルラインアタック後に行動不能得てないキャラを行動済み状態にして行動不能状態付与キャラを非表示にする
        // ---------------------------
        public static List<IExecution> NotChargedAfterBattleLineAttack(Duel duel, List<TargetInfo> targets)
        {
            // Each target gets three steps in order: clear ChargeAfterBattleLineAttack, clear
            // BattleLineAttack, and mark the slot character as changed; CharacterId.Value throws
            // for a target without a character.
            var executions = new List<IExecution>();
            foreach (var targetInfo in targets)
            {
                // 行動済み状態にする
                executions.Add(new SetCharacterFlag(targetInfo.CharacterId.Value, CharacterFlag.ChargeAfterBattleLineAttack, false));
                executions.Add(new SetCharacterFlag(targetInfo.CharacterId.Value, CharacterFlag.BattleLineAttack, false));

                // 行動不能状態付与キャラを非表示にする
                executions.Add(new SetSlotCharacterChanged(targetInfo.CharacterId.Value));
            }

            return executions;
        }

        // アビゾピアン
        // 攻撃補正
        public static List<IExecution> AbominationAttackEnhance(Duel duel,
            int sourceId,
            List<TargetInfo> targets,
            Dictionary<string, string> parameters)
        {
            var executions = new List<IExecution>();

            // The source character supplies both the attack value for the threshold check and the
            // name used to select the battle log.
            var character = duel.Battlefield.FindCharacter(sourceId);

            // The same bonus goes to every target's attack with an HP change of 0.
            var abominationEnhance = int.Parse(parameters[ParamType.AttackEnhance.ToString()]);

            foreach(var targetInfo in targets)
            {
                executions.AddRange(TriggerHelper.ProcessEnhanceAttackAndHp(duel, targetInfo, abominationEnhance, 0));
            }
            // Read from the source's current attack before any queued enhancement runs, with the
            // bonus added explicitly. Example: attack 3, AttackEnhance 2, HigherThanTargetAttack 6
            // gives 5, below 6, so log index 0 is shown.
            var ownerAttack = character.GetAttack() + int.Parse(parameters[ParamType.AttackEnhance.ToString()]);
            var higherThanTargetAttack = int.Parse(parameters[ParamType.HigherThanTargetAttack.ToString()]);
            // 破壊判定
            if (ownerAttack < higherThanTargetAttack)
            {
                // Log index 0 marks the below-threshold case.
                executions.Add(new ShowTriggerBattleLogByIndex(character.Name, 0));
            }
            else
            {
                // Log index 1 marks reaching the threshold, which is the same condition under
                // which AbominationAction deals damage.
                executions.Add(new ShowTriggerBattleLogByIndex(character.Name, 1));
            }
            return executions;
        }

        // アビゾピアン
        // 行動
        public static List<IExecution> AbominationAction(Duel duel,
            int sourceId,
            List<TargetInfo> targets,
            Dictionary<string, string> parameters)
        {
            var executions = new List<IExecution>();
            // The source must be on the battlefield, or the attack read below fails.
            var character = duel.Battlefield.FindCharacter(sourceId);

            // Same sum as in AbominationAttackEnhance, so with an unchanged base attack both
            // methods reach the same threshold result.
            var sourceAttack = character.GetAttack() + int.Parse(parameters[ParamType.AttackEnhance.ToString()]);

            var higherThanTargetAttack = int.Parse(parameters[ParamType.HigherThanTargetAttack.ToString()]);

            // At or above the threshold, every target takes damage equal to the boosted attack and
            // the source is then exhausted. Example: attack 4 plus 2 against 6 deals 6 damage.
            // Below the threshold the list stays empty.
            if (sourceAttack >= higherThanTargetAttack)
            {
                executions.AddRange(TriggerHelper.ProcessDamage(duel,
                sourceId,
                targets,
                sourceAttack));

                executions.AddRange(DuelCalculator.CreateExhaustCondition(duel, sourceId));
            }

            return executions;
        }

        // -------------------------------
        // 範囲スペルストーム発動
        // -------------------------------
        public static List<IExecution> StormSummoning(Duel duel,
            int sourceId,
            ref List<TargetInfo> targets,
            Dictionary<string, string> parameters)
        {
            var executions = new List<IExecution>();
            // Only the first target is tested; an empty list makes targets[0] throw
            // ArgumentOutOfRangeException.
            var targetInfo = targets[0];
            var character = duel.Battlefield.FindCharacter(targetInfo.CharacterId.Value);

            var hp = int.Parse(parameters[ParamType.HigherThanTargetHP.ToString()]);
            // A target whose HP is at or above the threshold is removed from the caller's list
            // through ref. Example: HP 5 against threshold 5 is removed, HP 4 stays.
            if (character.GetHp() >= hp)
            {
                targets.RemoveAt(0);
            }

            // NoFunction is queued when nothing is left, and DisappearCharacter is still called
            // with the empty list.
            if (targets.Count == 0)
            {
                executions.Add(new NoFunction());
            }

            // Only targets still in the list are passed on to disappear.
            executions.AddRange(DisappearCharacter(duel,
                sourceId,
                targets));

            return executions;
        }

        public static List<IExecution> CreateTriggerEventCard(
            Duel duel,
            PlayerNo pno,
            int sourceId,
            List<TargetInfo> targets,
            Dictionary<string, string> parameters
        )
        {
            var executions = new List<IExecution>();
            // With no targets, no event cards are created, even when Count is a fixed number.
            if (targets.Count > 0)
            {
                var cardDesc = duel.FindCardDesc(sourceId);
                int counter;
                // Count is either a keyword or a number. HandCardCount uses the hand size of pno,
                // ResourceCount uses pno's current resources, FieldResourceCount uses the number
                // of targets, and anything else is parsed as an integer.
                switch (parameters[ParamType.Count.ToString()])
                {
                    case "HandCardCount":
                        {
                            var player = duel.GetPlayer(pno);
                            var hand = player.GetHand();
                            counter = hand.Count;
                            break;
                        }
                    case "ResourceCount":
                        {
                            var player = duel.GetPlayer(pno);
                            counter = player.ResourceCount;
                            break;
                        }
                    case "FieldResourceCount":
                        {
                            counter = targets.Count;
                            break;
                        }
                    default:
                        {
                            counter = Int32.Parse(parameters[ParamType.Count.ToString()]);
                            break;
                        }
                }
                var cardName = parameters[ParamType.TriggerEventCardName.ToString()];
                // One RegisterTokenEventCard call per count, each with its index i. Example: a
                // hand of 3 gives calls with i = 0, 1, 2; a count of 0 or less registers nothing.
                for (int i = 0; i < counter; i++)
                {
                    executions.AddRange(TriggerHelper.RegisterTokenEventCard(
                        duel,
                        pno,
                        cardDesc,
                        cardName,
                        targets,
                        i));
                }
            }
            return executions;
        }

        // ----------------------------------------
        // プレイヤーの上限リソースを上昇させる
        // ----------------------------------------
        public static List<IExecution> IncreasePlayerMaxResourceCount(Duel duel,
           List<TargetInfo> targets,
           Dictionary<string, string> parameters)
        {
            var executions = new List<IExecution>();
            // Count is the increase added to each target player's maximum.
            var maxCount = int.Parse(parameters[ParamType.Count.ToString()]);
            foreach (var target in targets)
            {
                // MaxResourceCount is read from the duel before any queued execution runs, so two
                // targets naming the same player both set the same value instead of adding twice.
                var player = duel.GetPlayer(target.PlayerNo);
                var increase = player.MaxResourceCount + maxCount;
                // All or nothing: when the raised maximum would exceed
                // DuelConstant.ResourceCountMaxByTrigger, no execution is added at all rather than
                // clamping to the cap.
                if (increase <= DuelConstant.ResourceCountMaxByTrigger)
                {
                    executions.Add(new SetPlayerMaxResourceCount(target.PlayerNo, increase));
                }
            }

            return executions;
        }

        // ----------------------------------------
        // 戦闘ライン戦攻撃フラグをセットする(挑発)
        // ----------------------------------------
        public static List<IExecution> SetBattleLineAttackTaunt(Duel duel,
            int sourceId,
            List<TargetInfo> targets)
        {
            var executions = new List<IExecution>();
            // A taunt flag recording sourceId is queued only when the opponent has no
            // BattleLineWin flag and the player is not already taunted. Flags are read before
            // anything runs, so duplicate entries for one player each queue a flag.
            foreach (var targetInfo in targets)
            {
                var player = duel.GetPlayer(targetInfo.PlayerNo);
                var oppositePlayer = duel.GetPlayer(targetInfo.PlayerNo.GetOppositePlayerNo());
                // 相手が戦闘ライン戦で勝利していないか
                if (oppositePlayer.HasFlag(PlayerFlag.BattleLineWin))
                {
                    continue;
                }
                // 既に挑発されているか
                if (player.HasFlag(PlayerFlag.BattleLineTaunt))
                {
                    continue;
                }

                executions.Add(new SetPlayerBattleLineTauntFlag(targetInfo.PlayerNo, sourceId));
            }

            return executions;
        }

        /// <summary>
        /// 戦闘ライン戦でのダメージをスロットの挑発キャラへ移す
        /// </summary>
        /// <param name="duel"></param>
        /// <param name="sourceId"></param>
        /// <param name="pno"></param>
        /// <param name="targets"></param>
        /// <returns></returns>
        public static List<IExecution> BattleLineAttackDamageToTauntCharacter(Duel duel,
            int sourceId,
            PlayerNo pno,
            List<TargetInfo> targets)
        {
            var executions = new List<IExecution>();
            // Damage is applied to a clone as it is built, so later damage entries and the
            // condition removal see the updated state without changing the real duel; the returned
            // list is meant to be run on the real duel. The as cast yields null if Clone returns
            // another type.
            var cloneDuel = duel.Clone() as Duel;
            foreach (var targetInfo in targets)
            {
                // The explicit cast throws when the target has no character.
                var characterId = (int)targetInfo.CharacterId;
                var targetCharacter = cloneDuel.Battlefield.FindCharacter(characterId);
                var battleLineTaunt = targetCharacter.GetCondition<BattleLineTauntCondition>();
                // Characters without a BattleLineTauntCondition, or with an empty DamageList, are
                // skipped.
                if (battleLineTaunt == null || battleLineTaunt.DamageList.Count <= 0)
                {
                    continue;
                }
                foreach (var damages in battleLineTaunt.DamageList)
                {
                    // Each DamageList entry maps a damage source id to an amount, and that amount
                    // is dealt to this target.
                    var id = damages.Key;
                    var damage = damages.Value;
                    var damageExecutions = TriggerHelper.ProcessDamage(cloneDuel,
                        id,
                        new List<TargetInfo>() { targetInfo },
                        damage);
                    // DamageによってDisappearやConditionが削除されればここで検知する
                    foreach (var item in damageExecutions)
                    {
                        // Running the steps on the clone right away lets the next entry's
                        // ProcessDamage see reduced HP, and removed conditions or disappearance
                        // caused by this damage.
                        item.Execute(cloneDuel);
                    }
                    executions.AddRange(damageExecutions);
                }

                // Condition removal is built from the clone after all damage, then the
                // BattleLineTaunt flag of the character's controller is cleared.
                executions.AddRange(ConditionFactory.CreateRemoveConditionExecution(cloneDuel, characterId, battleLineTaunt));
                executions.Add(new ResetPlayerFlag(targetCharacter.Controller, PlayerFlag.BattleLineTaunt));
            }

            return executions;
        }

        /// <summary>
        /// 対象キャラクターを行動済み状態にする
        /// </summary>
        /// <param name="duel"></param>
        /// <param name="targets"></param>
        /// <returns></returns>
        public static List<IExecution> ChargeCharacters(Duel duel,
            List<TargetInfo> targets)
        {
            var executions = new List<IExecution>();
            foreach (var targetInfo in targets)
            {
                // Each target is exhausted through the same helper that AbominationAction uses for
                // its source.
                executions.AddRange(DuelCalculator.CreateExhaustCondition(duel, targetInfo.CharacterId.Value));
            }

            return executions;
        }
        /// <summary>
        /// 自分の手札から、targetのHPよりも低いキャラクターをランダムで召喚する
        /// </summary>
        /// <param name="duel"></param>
        /// <param name="playerNo"></param>
        /// <param name="targets"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public static List<IExecution> RecruitCharacterFromHandLowerThanTargetHp(Duel duel,
            PlayerNo playerNo,
            List<TargetInfo> targets,
            Dictionary<string, string> parameters)
        {
            var executions = new List<IExecution>();
            // 自分手札のキャラクターから取得
            var hand = duel.GetPlayer(playerNo).GetHand();
            // A copy, so removing candidates does not touch the real hand.
            var handCardIds = hand.CardIdList.ToList();
            // Hand characters whose base HP is at most this value remain candidates.
            var hp = int.Parse(parameters[ParamType.LowerThanTargetHP.ToString()]);
            // Iterates backwards so RemoveAt(i) only shifts entries that were already visited.
            for (int i = handCardIds.Count - 1; i >= 0; i--)
            {
                var id = handCardIds[i];
                var cardDesc = duel.FindCardDesc(id);
                // 使用不可
                if (!cardDesc.IsCardAvailable)
                {
                    // Cards flagged as unavailable are dropped before their card data is looked
                    // up.
                    handCardIds.RemoveAt(i);
                    continue;
                }
                var card = duel.CardFactory.GetCardData(cardDesc);

                // 召喚キャラクターのみ
                if (!card.cardType.IsCharacterCard())
                {
                    // Only character cards can be recruited.
                    handCardIds.RemoveAt(i);
                    continue;
                }

                // Base HP comes from the duel type, the card description, the card data and the
                // enhance table. A card equal to the limit is kept. Example: limit 4 keeps HP 4
                // and drops HP 5.
                var cardHp = Character.CalculateBaseHp(duel.DuelType, cardDesc, card, duel.CardEnhanceTable.EnhanceTable);
                // ターゲットよりも高すぎたら対象外
                if (cardHp > hp)
                {
                    handCardIds.RemoveAt(i);
                    continue;
                }
            }
            // 選ばれなかったため、終了
            if (handCardIds.Count <= 0)
            {
                // No candidate means no target gets a recruit.
                return executions;
            }
            // 対象ごと（確定人数ごと）に召喚
            foreach (var targetInfo in targets)
            {
                // 自分の手札からランダムに取得する
                var index = RANDOM.Next(0, handCardIds.Count);
                // ランダムで選ばれたカードID
                var targetCardId = handCardIds[index];

                // カードIDから召喚処理
                executions.AddRange(TriggerHelper.RecruitHandCard(duel,
                    playerNo,
                    targetInfo,
                    targetCardId,
                    false));
                // ランダムで選ばれたカードは対象外とする
                handCardIds.RemoveAt(index);
                // ランダムで選ばれる対象が尽きたので終了
                if (handCardIds.Count <= 0)
                {
                    // Each target takes a different random candidate, chosen from RANDOM.Next(0,
                    // n) in the range 0 to n-1. Once candidates run out the loop stops, so three
                    // targets and two candidates recruit two.
                    break;
                }
            }

            return executions;
        }

        /// <summary>
        /// 自分の手札からキャラクターをランダムで召喚する
        /// </summary>
        /// <param name="duel"></param>
        /// <param name="playerNo"></param>
        /// <param name="targets"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public static List<IExecution> RecruitCharacterFromHand(Duel duel,
            PlayerNo playerNo,
            List<TargetInfo> targets,
            Dictionary<string, string> parameters)
        {
            var executions = new List<IExecution>();
            // 自分手札のキャラクターから取得
            var hand = duel.GetPlayer(playerNo).GetHand();
            // A copy of the hand ids, filtered backwards like the method above, but with no
            // availability or HP check.
            var handCardIds = hand.CardIdList.ToList();
            for (int i = handCardIds.Count - 1; i >= 0; i--)
            {
                var id = handCardIds[i];
                var cardDesc = duel.FindCardDesc(id);
                var card = duel.CardFactory.GetCardData(cardDesc);

                // キャラクター以外は除外
                if (!card.cardType.IsCharacterCard())
                {
                    // Non-character cards are removed; all other cards remain candidates.
                    handCardIds.RemoveAt(i);
                    continue;
                }
            }

            // 対象がいなかったらここで何もしない
            if (handCardIds.Count <= 0)
            {
                // Exactly one random card is recruited, into targets[0] only. Other targets are
                // ignored, and an empty target list throws once a candidate exists.
                return executions;
            }

            // 自分の手札からランダムに取得する
            var index = RANDOM.Next(0, handCardIds.Count);
            // ランダムで選ばれたカードID
            var targetCardId = handCardIds[index];

            // カードIDから召喚処理
            executions.AddRange(TriggerHelper.RecruitHandCard(duel,
                playerNo,
                targets[0],
                targetCardId,
                false));

            return executions;
        }


        /// <summary>
        /// 敵キャラクターの数が一定数以上の場合に、指定したアクションを実行する
        /// カルナックアクション、シルクアクションで使用する
        /// </summary>
        /// <param name="duel"></param>
        /// <param name="actionType"></param>
        /// <param name="name"></param>
        /// <param name="id"></param>
        /// <param name="pno"></param>
        /// <param name="targets"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public static List<IExecution> ActionWhenMinimumEnemyCount(Duel duel,
            ActionType actionType, 
            string name,
            int id,
            PlayerNo pno,
            List<TargetInfo> targets,
            Dictionary<string, string> parameters
        )
        {
            var executions = new List<IExecution>();
            // The enemy slot count of id must reach this minimum. Example: MinimumTargetCount 3
            // with 3 enemy character slots runs the action, 2 does not.
            var targetCount = Int32.Parse(parameters[ParamType.MinimumTargetCount.ToString()]);
            var slots = duel.Battlefield.FindEnemyCharacterSlots(id);
            if (slots.Count >= targetCount)
            {
                // Each target is handled alone in a one-element list. KarnakAction adds resources
                // and SilkAction locks hand cards, each getting the same parameters. Any other
                // action type adds nothing.
                foreach (var targetInfo in targets)
                {
                    if (actionType == ActionType.KarnakAction)
                    {
                        executions.AddRange(AddPlayerResource(duel, new List<TargetInfo>() { targetInfo }, parameters, id));
                    }
                    else if (actionType == ActionType.SilkAction)
                    {
                        executions.AddRange(MakeCanNotUseCard(duel, new List<TargetInfo>() { targetInfo }, id, parameters));
                    }
                }
            }

            return executions;
        }

        /// <summary>
        /// 指定したプレイヤーの手札をランダムにCanNotUseCardConditionを付与する
        /// Countで指定したカード枚数分付与する
        /// シルクアクションで使用する予定
        /// </summary>
        /// <param name="duel"></param>
        /// <param name="targets"></param>
        /// <param name="id"></param>
        /// <param name="parameters"></param>
        public static List<IExecution> MakeCanNotUseCard(Duel duel,
            List<TargetInfo> targets,
            int id,
            Dictionary<string, string> parameters)
        {
            var executions = new List<IExecution>();
            foreach (var targetInfo in targets)
            {
                var player = duel.GetPlayer(targetInfo.PlayerNo);
                // Count is how many hand cards of this target player get locked.
                var count = Int32.Parse(parameters[ParamType.Count.ToString()]);
                var hand = player.GetHand();
                // A copy of the hand ids; each picked id is removed so one card is not locked
                // twice for the same player.
                var cardIds = hand.CardIdList.ToList();
                if (cardIds.Count == 0)
                {
                    continue;
                }
                for (var i= 0; i < count; i++)
                {
                    // Stops early when the hand runs out. Example: a hand of 2 with Count 3 gives
                    // 2 conditions.
                    if (cardIds.Count == 0)
                    {
                        break;
                    }
                    var randomIndex = RANDOM.Next(0, cardIds.Count);
                    var cardId = cardIds[randomIndex];
                    // A new condition id is registered by an execution and tied to a
                    // CanNotUseTargetCardCondition naming the source id and the picked card.
                    var conditionId = duel.GetNextConditionId();
                    executions.Add(new RegisterConditionId(conditionId));
                    var cardCondition = new CanNotUseTargetCardCondition(id, conditionId, cardId);
                    executions.Add(new SetPlayerCondition(player.PlayerNo, cardCondition));
                    // The condition's own add steps follow SetPlayerCondition in the list.
                    executions.AddRange(cardCondition.ProcessAddCondition(duel, player));

                    cardIds.RemoveAt(randomIndex);
                }
            }

            return executions;
        }

        /// <summary>
        /// 変身処理の主な処理
        /// </summary>
        /// <param name="duel"></param>
        /// <param name="targets"></param>
        /// <param name="sourceId"></param>
        /// <param name="pno"></param>
        public static List<IExecution> ChangeAttackAndHp(Duel duel,
           List<TargetInfo> targets,
           int sourceId,
           PlayerNo pno)
        {
            var executions = new List<IExecution>();
            // The attack type is computed once from the source and used for every target.
            var attackType = DuelCalculator.FindAttackedType(duel, sourceId);
            foreach (var target in targets)
            {
                // Targets without a character are skipped.
                if (!target.CharacterId.HasValue)
                {
                    continue;
                }
                var characterId = target.CharacterId.Value;;
                var targetCharacter = duel.Battlefield.FindCharacter(characterId);
                // Swaps attack and HP. targetAttack is the old attack, which becomes the new HP.
                // targetAttackUp is the old HP, which becomes the new attack. targetHpUp is the
                // attack change (old HP minus old attack), and targetHp is the HP change (old
                // attack minus old HP).
                var targetAttack = targetCharacter.GetAttack();
                var targetHp = targetAttack - targetCharacter.GetHp();
                var targetAttackUp = targetCharacter.GetHp();
                var targetHpUp = targetAttackUp - targetCharacter.GetAttack();

                // Example: attack 2, HP 5 sets attack 5, HP 2, and records the enhancement as
                // attack +3, HP -3.
                executions.Add(new SetCharacterAtk(characterId, targetAttackUp));

                // The maximum HP is raised first when the new HP would exceed it. Example: attack
                // 7, HP 3, max HP 5 sets max HP 7 before HP 7.
                if (targetAttack > targetCharacter.MaxHP)
                {
                    executions.Add(new SetCharacterMaxHp(characterId, targetAttack));
                }

                executions.Add(new SetCharacterHp(characterId, targetAttack));

                executions.Add(new EnhanceAttackAndHpExecution(characterId, targetHpUp, targetHp));

                // An old attack of 0 or less leaves the character at 0 or less HP, so an attacked
                // result is recorded with the source, attack type and player. Its HP argument is
                // the pre-swap HP, because nothing has run yet.
                if (targetAttack <= 0)
                {
                    executions.Add(new SetCharacterAttackedResult(characterId, new CharacterAttackedResult(attackType, sourceId, targetCharacter.GetHp()), pno));
                }
            }
            return executions;
        }

        /// <summary>
        /// 対象を消滅させ、消滅したカードの持ち主のリソースがコスト分増える
        /// </summary>
        /// <param name="duel"></param>
        /// <param name="targets"></param>
        /// <param name="sourceId"></param>
        /// <returns></returns>
        public static List<IExecution> DisappearCharacterAndReturnResource(Duel duel,
           List<TargetInfo> targets,
           int sourceId)
        {
            var executions = new List<IExecution>();
            // Costs are summed per owner taken from the card description, not the controller;
            // owners other than Player1 and Player2 add nothing.
            var player1ResourceCount = 0;
            var player2ResourceCount = 0;
            foreach (var target in targets)
            {
                var cardDesc = duel.FindCardDesc(target.CharacterId.Value);
                if (cardDesc.Owner == PlayerNo.Player1)
                {
                    player1ResourceCount += cardDesc.CardCost;
                }
                else if (cardDesc.Owner == PlayerNo.Player2)
                {
                    player2ResourceCount += cardDesc.CardCost;
                }
                // Disappear steps are queued per target in order, and resources follow afterwards
                // in one grant per player.
                executions.AddRange(TriggerHelper.ProcessCharacterDisappear(duel, sourceId, target));
            }

            // Example: Player1 cards costing 2 and 3 give a single grant of 5 to Player1, queued
            // after every disappear step.
            if (player1ResourceCount > 0)
            {
                executions.AddRange(TriggerHelper.ProcessAddPlayerResource(duel, PlayerNo.Player1, player1ResourceCount, sourceId));
            }

            if (player2ResourceCount > 0)
            {
                executions.AddRange(TriggerHelper.ProcessAddPlayerResource(duel, PlayerNo.Player2, player2ResourceCount, sourceId));
            }
            return executions;
        }

        /// <summary>
        /// コズミックキューブの効果
        /// </summary>
        /// <param name="duel"></param>
        /// <param name="targets"></param>
        /// <param name="sourceId"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public static List<IExecution> DropCosmicCubeAction(Duel duel,
           List<TargetInfo> targets,
           int sourceId,
           Dictionary<string, string> parameters)
        {
            var executions = new List<IExecution>();
            var minDropCount = Int32.Parse(parameters[ParamType.RandomMinCount.ToString()]);
            var maxDropCount = Int32.Parse(parameters[ParamType.RandomMaxCount.ToString()]);
            // 最小と最大の間
            int dropCount = RANDOM.Next(minDropCount, maxDropCount + 1);
            // RANDOM.Next's upper bound is exclusive, hence maxDropCount + 1, so min 1 and max 5
            // draws 1 to 5. The draw is then clamped to DuelConstant's drop limits.
            dropCount = Math.Min(dropCount, DuelConstant.MaximumDropResourceCount);
            dropCount = Math.Max(dropCount, DuelConstant.MinimumDropResourceCount);
            foreach (var target in targets)
            {
                // SlotEnum.Value throws when a target has no slot.
                var slot = duel.Battlefield.GetSlot(target.SlotEnum.Value);
                // Only empty slots receive a drop, and every empty slot gets the same dropCount.
                if (slot.IsEmpty())
                {
                    executions.AddRange(TriggerHelper.ProcessDropCosmicCube(duel, sourceId, slot.SlotEnum, dropCount));
                }
            }
            return executions;
        }


        /// <summary>
        /// Recruits one random card from a synergy team's card list. The card must match the Cost
        /// parameter exactly, match the optional IsMinion flag, and be a character card. Its level
        /// comes from BaseLevel or, failing that, the source character.
        /// </summary>
        public static List<IExecution> RandomRecruitFromSelectedCollectionTeam(Duel duel,
          PlayerNo pno,
          List<TargetInfo> targets,
          int sourceId,
          Dictionary<string, string> parameters)
        {
            var executions = new List<IExecution>();
            var synergyId = parameters[ParamType.CollectionTeam.ToString()];
            var cost = Int32.Parse(parameters[ParamType.Cost.ToString()]);
            // IsMinion is optional and defaults to false; Boolean.Parse accepts true or false in
            // any letter case and throws on other text.
            var minion = false;
            if (parameters.ContainsKey(ParamType.IsMinion.ToString()))
            {
                minion = Boolean.Parse(parameters[ParamType.IsMinion.ToString()]);
            }
            var cardNameList = duel.SynergyTable.SynergyDataTable.Get(synergyId).CardNameList;
            var recruitCardNameList = new List<string>();
            foreach (var cardName in cardNameList)
            {
                var cardData = duel.CardFactory.GetCardData(cardName);
                // A card must match all three conditions to join the candidate pool.
                if (cardData.cost == cost && minion == cardData.minion && cardData.cardType.IsCharacterCard())
                {
                    recruitCardNameList.Add(cardName);
                }

            }
            if (recruitCardNameList.Count > 0)
            {
                // Without a BaseLevel parameter, the source must be a character on the
                // battlefield, since its level is used.
                var baseLevel = 1;
                if (parameters.ContainsKey(ParamType.BaseLevel.ToString()))
                {
                    baseLevel = Int32.Parse(parameters[ParamType.BaseLevel.ToString()]);
                }
                else
                {
                    var character = duel.Battlefield.FindCharacter(sourceId);
                    baseLevel = character.Level;
                }
                // The index is drawn once before the loop, so every target receives the same card.
                // Example: two targets both get the card at the single drawn index.
                var index = RANDOM.Next(0, recruitCardNameList.Count);
                foreach (var targetInfo in targets)
                {
                    executions.AddRange(TriggerHelper.RecruitTokenCharacters(duel, pno, targetInfo, recruitCardNameList[index], null, null, baseLevel));
                }
            }

            return executions;
        }

        /// <summary>
        /// 発動者と異なるプレイヤーのキャラクターだけを対象として
        /// ランダムにダメージを与える
        /// ダメージを与えられる対象がいなければ何もしない
        /// </summary>
        /// <param name="duel"></param>
        /// <param name="playerNo"></param>
        /// <param name="sourceId"></param>
        /// <param name="targets"></param>
        /// <param name="parameters"></param>
        public static List<IExecution> DamageToNotSameLane(Duel duel,
        PlayerNo playerNo,
        int sourceId,
        List<TargetInfo> targets,
        Dictionary<string, string> parameters)
        {
            var executions = new List<IExecution>();
            // 発動者と異なるプレイヤーのキャラクターのみ
            var filterTargets = new List<TargetInfo>();
            // Keeps only targets with a character whose controller differs from playerNo; targets
            // without a character are dropped.
            foreach (var target in targets)
            {
                if (target.CharacterId.HasValue)
                {
                    var character = duel.Battlefield.FindCharacter(target.CharacterId.Value);
                    if (character.Controller != playerNo)
                    {
                        filterTargets.Add(target);
                    }
                }

            }
            // Random damage is spread over the filtered targets only.
            executions.AddRange(RandomDamageEach(duel, parameters, filterTargets, sourceId));

            // ダメージを与えられる対象がいなかった場合
            if (executions.Count <= 0)
            {
                // NoFunction stands in when RandomDamageEach produced nothing, including when the
                // filter left no targets.
                executions.Add(new NoFunction());
            }
            return executions;
        }

        // -----------------------
        // 攻撃力が体力になる発動効果
        // -----------------------
        // 覚醒ベルセルク
        public static List<IExecution> AttackBecomeHp(Duel duel,
            int sourceId,
            List<TargetInfo> targets)
        {
            var executions = new List<IExecution>();
            foreach (var targetInfo in targets)
            {
                // The cast throws if the target has no character.
                var target = duel.Battlefield.FindCharacter((int)targetInfo.CharacterId);
                var attack = target.GetAttack();
                var hp = target.GetHp();

                // 攻撃力と体力が異なるなら補正する
                if (attack != hp)
                {
                    executions.AddRange(TriggerHelper.ProcessEnhanceAttack(duel,
                        targetInfo,
                        sourceId,
                        hp - attack));
                }
            }
            return executions;
        }
    }
}
