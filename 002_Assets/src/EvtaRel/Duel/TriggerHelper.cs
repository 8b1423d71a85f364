/*
 * Builds ordered lists of IExecution steps for trigger effects: damage, HP and attack changes,
 * recruiting, transforming, hand and library moves, and slot resources. Most methods only read the
 * Duel they are given and return executions for the caller to run later, so the order inside each
 * returned list is the order the effects will take place. ProcessDamageTrigger is the only method
 * that runs executions itself, playing them on a cloned Duel so that later targets in one call see
 * the effect of earlier ones. Randomness comes from the shared RANDOM field, either drawn directly
 * or used to seed a local Random for one batch of targets.
 */
using EvtaRel.Data;
using EvtaRel.Duel.Execution;
using System;
using System.Collections.Generic;

namespace EvtaRel.Duel
{
    /// <summary>
    /// トリガーカードが利用するメソッドを格納するクラス
    /// </summary>
    public static class TriggerHelper
    {
        /// <summary>
        /// 対象のリストに指定ダメージを与える
        /// </summary>
        /// <param name="duel"></param>
        /// <param name="targets"></param>
        /// <param name="damage"></param>
        public static List<IExecution> ProcessDamage(Duel duel, int sourceId, List<TargetInfo> targets, int damage)
        {
            // Every target gets the same fixed damage; the lambda ignores the simulated duel and
            // the target it is handed.
            return ProcessDamageTrigger(duel, sourceId, targets, (targetDuel, targetInfo) =>
            {
                return damage;
            });
        }

        /// <summary>
        /// ランダムな対象に指定ダメージを与える
        /// </summary>
        /// <param name="duel"></param>
        /// <param name="targets"></param>
        /// <param name="minDamage"></param>
        /// <param name="maxDamage"></param>
        /// <returns></returns>
        public static List<IExecution> ProcessRandomDamage(
            Duel duel, int sourceId, List<TargetInfo> targets, int minDamage, int maxDamage)
        {
            // One seed is taken from the shared RANDOM to build a local Random, so all targets in
            // this call draw from one sequence, in target order, after any area-blocked targets
            // have been removed in ProcessDamageTrigger.
            int seed = RANDOM.Next(0, 10000);
            Random rand = new Random(seed);

            return ProcessDamageTrigger(duel, sourceId, targets, (targetDuel, targetInfo) =>
            {
                // The upper bound of Random.Next is exclusive, hence the +1: min 2 and max 4 gives
                // Next(2, 5), so 2, 3 or 4. minDamage must not exceed maxDamage + 1, or Next
                // throws.
                return rand.Next(minDamage, maxDamage + 1);
            });
        }

        /// <summary>
        /// ダメージ系トリガーのキャラクターブロック成否を判定し、実行順序を返す
        /// </summary>
        /// <param name="duel"></param>
        /// <param name="sourceId"></param>
        /// <param name="targets"></param>
        /// <returns></returns>
        public static List<IExecution> ProcessDamageTrigger(
            Duel duel, int sourceId, List<TargetInfo> targets, Func<Duel, TargetInfo, int> damageFunc)
        {
            // Area blocks are resolved first. Then, for each remaining target, damage is computed,
            // character blocks are checked, and damage executions are built and run on the clone
            // before the next target. The returned list holds the area-block executions first,
            // then each target's executions in target order.
            List<IExecution> executions = new List<IExecution>();

            // Looked up once from the original duel and passed to every block and damage call
            // below, so all targets share the same attack type.
            AttackedType attackedType = DuelCalculator.FindAttackedType(duel, sourceId);

            // The executions that run at the end of each loop pass are played on this clone rather
            // than on the caller's duel.
            Duel simulated = duel.Clone() as Duel;

            // 攻撃対象リスト
            List<TargetInfo> attackTargets = CopyCollection.Clone(targets) as List<TargetInfo>;

            // ブロックフィールドシップ
            simulated.Battlefield.ForeachAreaCondition(areaCondition =>
            {
                // Only IronManBlackGoldAreaCondition instances take part. Each gets the original
                // duel, not the clone, and reports the targets it blocked through the out list.
                if (areaCondition is IronManBlackGoldAreaCondition bgCond)
                {
                    List<TargetInfo> blocked;
                    executions.AddRange(bgCond.ProcessBlock(duel, sourceId, attackedType, attackTargets, out blocked));
                    // ブロックされたターゲットを削除
                    foreach (var t in blocked)
                    {
                        // Removal works on the copied list, so the caller's targets list keeps
                        // every entry. A blocked target gets no damage executions and uses no
                        // damage draw.
                        attackTargets.Remove(t);
                    }
                }
            });

            foreach (TargetInfo target in attackTargets)
            {
                List<IExecution> executionsPerTarget = new List<IExecution>();

                // Evaluated against the clone, which already reflects the executions of earlier
                // targets in this call.
                int damage = damageFunc(simulated, target);

                if (target.TargetType == TargetInfo.Type.Character)
                {
                    // A Character target must carry a CharacterId and name a character present on
                    // the clone.
                    int characterId = target.CharacterId.Value;
                    Character targetChara = simulated.Battlefield.FindCharacter(characterId);

                    bool isBlocked = false;
                    // Conditions are walked from last to first. Each BlockAttackCondition met
                    // while isBlocked is still false runs ProcessBlockAttack and adds its
                    // executions. Once one reports a block, the remaining conditions are skipped.
                    // Other condition types are ignored.
                    targetChara.ReverseForeachCondition(condition =>
                    {
                        if (isBlocked)
                        {
                            return;
                        }

                        var blockCond = condition as BlockAttackCondition;
                        if (blockCond == null)
                        {
                            return;
                        }

                        executionsPerTarget.AddRange(blockCond.ProcessBlockAttack(
                            simulated, sourceId, characterId, attackedType, out isBlocked));
                    });

                    if (isBlocked)
                    {
                        // A blocked hit is not dropped. Damage becomes 0 and
                        // CreateDamageExecutions still runs with that value.
                        damage = 0;
                    }

                    executionsPerTarget.AddRange(DuelCalculator.CreateDamageExecutions(
                        simulated, sourceId, characterId, damage, true, attackedType));
                }
                else if (target.TargetType == TargetInfo.Type.Leader)
                {
                    // Leader HP is read from the clone, so repeated hits on one leader stack. With
                    // HP 20 and two leader entries of 3 damage, the first gives 17; once that runs
                    // on the clone, the second gives 14.
                    Player opponent = simulated.GetPlayer(target.PlayerNo);
                    executionsPerTarget.Add(new SetLeaderHp(
                        target.PlayerNo, opponent.HP - damage, damage, true));
                }
                else if (target.TargetType == TargetInfo.Type.Slot)
                {
                    // A Slot target must carry a SlotEnum value.
                    executionsPerTarget.AddRange(DuelCalculator.CreateSlotDamageExecutions(
                        simulated, sourceId, target.SlotEnum.Value, damage, true, attackedType));
                }

                // 下準備
                foreach (IExecution execution in executionsPerTarget)
                {
                    // Running each target's executions on the clone before the next target is what
                    // lets later damage values, block checks and HP reads reflect earlier hits in
                    // the same call. Without this step, every target would be computed from the
                    // starting state.
                    execution.Execute(simulated);
                }

                executions.AddRange(executionsPerTarget);
            }

            return executions;
        }


        /// <summary>
        /// 対象のリストのHPを減少させる
        /// </summary>
        /// <param name="duel"></param>
        /// <param name="targets"></param>
        /// <param name="decreaseValue"></param>
        public static List<IExecution> ProcessDecreaseHp(Duel duel, List<TargetInfo> targets, int decreaseValue)
        {
            // Passing the same value as both minimum and maximum turns off the random roll in
            // ProcessDecreaseHpTrigger.
            return ProcessDecreaseHpTrigger(duel, targets, decreaseValue, decreaseValue);
        }
        /// <summary>
        /// 対象のリストのHPをランダムに減少させる
        /// </summary>
        /// <param name="duel"></param>
        /// <param name="targets"></param>
        /// <param name="decreaseMinValue"></param>
        /// <param name="decreaseMaxValue"></param>
        public static List<IExecution> ProcessDecreaseRandomHp(
            Duel duel, List< TargetInfo> targets, int decreaseMinValue, int decreaseMaxValue)
        {
            // When the two bounds are equal, this behaves exactly like ProcessDecreaseHp.
            return ProcessDecreaseHpTrigger(duel, targets, decreaseMinValue, decreaseMaxValue);
        }

        /// <summary>
        /// ダメージをランダム値にして与える
        /// </summary>
        /// <param name="duel"></param>
        /// <param name="targets"></param>
        /// <param name="minDamage"></param>
        /// <param name="maxDamage"></param>
        private static List<IExecution> ProcessDecreaseHpTrigger(
            Duel duel, List<TargetInfo> targets, int minDamage, int maxDamage)
        {
            // Unlike ProcessDamageTrigger, there is no clone, no block check and no execution
            // here. Every target is measured against the duel as passed in. Targets that are
            // neither Character nor Leader add nothing.
            List<IExecution> ret = new List<IExecution>();

            // ダメージはシード値を共有する
            int seed = RANDOM.Next(0, 10000);
            // The seed is taken from RANDOM even when the damage is fixed, so the shared generator
            // advances on every call.
            Random rand = new Random(seed);

            // Equal bounds mean a fixed value and no draw from rand.
            bool random = (minDamage != maxDamage);
            int damageDefault = minDamage;

            foreach (var target in targets)
            {
                int damage = damageDefault;

                if (random)
                {
                    // The range includes both bounds. One draw is made per target in list order,
                    // before the type check, so skipped target types still use a draw.
                    damage = rand.Next(minDamage, maxDamage + 1);
                }

                if (target.TargetType == TargetInfo.Type.Character)
                {
                    // The HP loss is passed as a negative enhancement amount.
                    ret.AddRange(DuelCalculator.CreateHpEnhanceExecutions(duel, target.CharacterId.Value, -damage, true));
                }
                else if (target.TargetType == TargetInfo.Type.Leader)
                {
                    Player opponent = duel.GetPlayer(target.PlayerNo);
                    // Leader loss is capped so the leader keeps at least 1 HP. HP 5 with damage 8
                    // becomes 5 - 1 = 4 damage and a new HP of 1. HP 10 with damage 8 keeps 8 and
                    // leaves 2.
                    damage = (opponent.HP > damage) ? damage : opponent.HP - 1;
                    ret.Add(new SetLeaderHp(target.PlayerNo, opponent.HP - damage, damage, true));
                }
            }

            return ret;
        }

        /// <summary>
        /// メインターゲットにダメージ、残りにスプラッシュ値を与える
        /// </summary>
        /// <param name="duel"></param>
        /// <param name="sourceId"></param>
        /// <param name="targets"></param>
        /// <param name="damage"></param>
        /// <param name="splashDamage"></param>
        public static List<IExecution> ProcessSplashDamage(
            Duel duel, int sourceId, List<TargetInfo> targets, int damage, int splashDamage)
        {
            // Equal minimum and maximum make each random draw return that exact value, because
            // Next(d, d + 1) is always d.
            return ProcessRandomSplashDamage(duel, sourceId, targets, damage, damage, splashDamage, splashDamage);
        }
        /// <summary>
        /// メインターゲットにランダムダメージ、残りにランダムスプラッシュ値を与える
        /// </summary>
        /// <param name="duel"></param>
        /// <param name="sourceId"></param>
        /// <param name="targets"></param>
        /// <param name="mainTargetMinDamage"></param>
        /// <param name="mainTargetMaxDamage"></param>
        /// <param name="splashTargetMinDamage"></param>
        /// <param name="splashTargetMaxDamage"></param>
        public static List<IExecution> ProcessRandomSplashDamage(
            Duel duel, int sourceId, List<TargetInfo> targets,
            int mainTargetMinDamage, int mainTargetMaxDamage, int splashTargetMinDamage, int splashTargetMaxDamage)
        {
            // targets must have at least one entry, since GetRange(0, 1) throws on an empty list.
            List<IExecution> ret = new List<IExecution>();

            // ランダムの場合にメインターゲットとスプラッシュターゲットが被らないために分けて処理する
            List<TargetInfo> main = targets.GetRange(0, 1);
            // Each group goes through its own ProcessRandomDamage call, with its own seed and its
            // own clone of the unchanged duel. So the splash pass does not see the main hit, and
            // area blocking is resolved separately for each group.
            ret.AddRange(ProcessRandomDamage(duel, sourceId, main, mainTargetMinDamage, mainTargetMaxDamage));

            if (targets.Count > 1)
            {
                // Every entry after the first is a splash target. With three targets, entries 1
                // and 2 use the splash range.
                List<TargetInfo> splash = targets.GetRange(1, targets.Count - 1);
                ret.AddRange(ProcessRandomDamage(duel, sourceId, splash, splashTargetMinDamage, splashTargetMaxDamage));
            }

            return ret;
        }

        /// <summary>
        /// 手札から指定したカードをリクルートする
        /// </summary>
        /// <param name="duel"></param>
        /// <param name="playerNo"></param>
        /// <param name="target"></param>
        /// <param name="cardId"></param>
        /// <param name="disableEtb"></param>
        /// <returns></returns>
        public static List<IExecution> RecruitHandCard(
            Duel duel, PlayerNo playerNo, TargetInfo target, int cardId, bool disableEtb = false)
        {
            List<IExecution> ret = new List<IExecution>();
            Hand hand = duel.GetPlayer(playerNo).GetHand();

            // 指定したカードが手札に存在しなかった
            if (!hand.CardIdList.Contains(cardId))
            {
                // An empty list means nothing happens. The caller gets no error for a card that is
                // not in hand.
                return ret;
            }

            CardDesc cardDesc = duel.FindCardDesc(cardId);

            if (cardDesc == null)
            {
                return ret;
            }

            // target must carry a SlotEnum. The slot's resource is read now and handed to
            // RecruitCharacter.
            Slot recruitSlot = duel.Battlefield.GetSlot(target.SlotEnum.Value);

            ret.Add(new RecruitCharacter(target.SlotEnum.Value, cardDesc.CardId, recruitSlot.GetResource()));

            if (disableEtb)
            {
                // This is appended after RecruitCharacter, so when the list runs in order, the ETB
                // flag is cleared after the recruit step.
                ret.Add(new UnsetCharacterFlag(cardDesc.CardId, CharacterFlag.ProcessEtb));
            }

            // 記録する
            List<string> mailParams = new List<string> { "Recruit", cardDesc.Name };
            // The record carries the key "Recruit" and the card's name in the player's action
            // record.
            ret.Add(new ActionRecord(playerNo, mailParams));

            return ret;
        }

        /// <summary>
        /// 指定した名前・情報を持ったトークンキャラクターをリクルートする
        /// </summary>
        /// <param name="duel"></param>
        /// <param name="playerNo"></param>
        /// <param name="target"></param>
        /// <param name="baseAttack"></param>
        /// <param name="baseHp"></param>
        /// <param name="baseLevel"></param>
        /// <param name="disableEtb"></param>
        /// <returns></returns>
        public static List<IExecution> RecruitTokenCharacters(
            Duel duel, PlayerNo playerNo, TargetInfo target, string tokenName,
            int? baseAttack, int? baseHp, int? baseLevel, bool disableEtb = false)
        {
            List<IExecution> ret = new List<IExecution>();

            // Token ids come from the duel per player. The level falls back to 1 when baseLevel is
            // null.
            int cardId = duel.GetNextTokenId(playerNo);
            int level = baseLevel ?? 1;

            EvtaRel.Data.CardData cardData = duel.CardFactory.GetCardData(tokenName);

            // A token whose card data is not a character card produces an empty list.
            if (!cardData.cardType.IsCharacterCard())
            {
                //キャラクター情報が存在しないので処理終了
                return ret;
            }

            // Cost comes from the card data. The card is marked as a token that is neither
            // surrogated nor flipped.
            CardDesc cardDesc = new CardDesc(tokenName, cardId, level, playerNo,
                cardData.cost, isToken:true, isSurrogatedCard:false, isFlipped:false);

            // キャラ作成
            ret.Add(new RegisterTokenCard(playerNo, cardDesc));
            // RegisterTokenCard is queued ahead of the recruit step, which refers to the same card
            // id.
            ret.Add(new RecruitCharacterScript(target.SlotEnum.Value, cardDesc.CardId));

            // 記録する
            List<string> mailParams = new List<string>{ "Recruit", tokenName };
            ret.Add(new ActionRecord(playerNo, mailParams));

            // ステータス書き換え
            if (baseAttack != null)
            {
                // The overrides come after the recruit step in the list. A null value leaves that
                // stat as the recruit sets it.
                ret.Add(new SetCharacterBaseAtk(cardId, baseAttack.Value));
            }

            if (baseHp != null)
            {
                ret.Add(new SetCharacterBaseHp(cardId, baseHp.Value, isSetMaxHp: true));
            }

            // The ETB flag is cleared last, after the recruit and any stat overrides.
            if (disableEtb)
            {
                ret.Add(new UnsetCharacterFlag(cardId, CharacterFlag.ProcessEtb));
            }

            return ret;
        }

        /// <summary>
        /// トークン名のキャラクターをレベル指定で登録する。isLastowner なら相手が最後に使ったカードの写し(代理カード)として登録する
        /// </summary>
        public static List<IExecution> RecruitTokenCharacters(
            Duel duel, PlayerNo playerNo, TargetInfo target, string tokenName, bool isLastowner = false, int? level = null)
        {
            // Delegates with no attack or HP overrides and with ETB left enabled. A null level
            // falls back to 1.
            List<IExecution> ret = RecruitTokenCharacters(duel, playerNo, target, tokenName, null, null, level);
            if (isLastowner)
            {
                // None of the executions have run yet, so changing the CardDesc held by the
                // pending RegisterTokenCard changes what will be registered. An empty list, for a
                // non-character token, has nothing to flag.
                foreach (IExecution execution in ret)
                {
                    if (execution is RegisterTokenCard register)
                    {
                        register.CardDesc.IsSurrogatedCard = true;
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// 指定したカードを手札にドローする
        /// </summary>
        /// <param name="duel"></param>
        /// <param name="playerNo"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public static List<IExecution> DrawHandCard(Duel duel, PlayerNo playerNo, int count)
        {
            List<IExecution> ret = new List<IExecution>();
            // Wraps CreateDrawCardExecutions in a new list so the caller can append to it.
            ret.AddRange(DuelCalculator.CreateDrawCardExecutions(duel, playerNo, count));
            return ret;
        }

        /// <summary>
        /// 指定したカードを手札から捨てる
        /// </summary>
        /// <param name="duel"></param>
        /// <param name="playerNo"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public static List<IExecution> RemoveHandCard(Duel duel, PlayerNo playerNo, int count)
        {
            List<IExecution> ret = new List<IExecution>();

            Player player = duel.GetPlayer(playerNo);
            Hand hand = player.GetHand();

            // Each entry is a hand position that can still be picked.
            List<int> indexes = new List<int>();
            for (int i = 0; i < hand.Count; ++i)
            {
                indexes.Add(i);
            }

            // indexをランダムに指定数選択
            List<int> allSelectedCardIdList = new List<int>();
            // The loop stops when count reaches zero or no positions remain. A hand of 3 with
            // count 5 discards all 3; a count of 0 or less discards nothing. Each pick removes its
            // index, so no card is chosen twice.
            for (; indexes.Count > 0 && count > 0; --count)
            {
                int idx = RANDOM.Next(indexes.Count);
                int handIdx = indexes[idx];
                // hand[handIdx] gives the card id at that position. Ids are collected in pick
                // order.
                allSelectedCardIdList.Add(hand[handIdx]);

                indexes.RemoveAt(idx);
            }

            if (allSelectedCardIdList.Count > 0)
            {
                // All chosen cards go into one DiscardCard. If nothing was chosen, no execution is
                // added.
                ret.Add(new DiscardCard(playerNo, allSelectedCardIdList));
            }

            return ret;
        }

        /// <summary>
        /// バトルライン上のキャラクターを移動する
        /// </summary>
        /// <param name="duel"></param>
        /// <param name="fromSlotEnum"></param>
        /// <param name="targetLine"></param>
        public static List<IExecution> ProcessMoveCharacterLine(Duel duel, SlotEnum fromSlotEnum, int targetLine)
        {
            List<IExecution> ret = new List<IExecution>();

            // An invalid line yields an empty list.
            if (Battlefield.IsValidLine(targetLine))
            {
                // The lane stays the same and only the line changes.
                SlotEnum toSlotEnum = Slot.GetSlotEnum(targetLine, fromSlotEnum.GetLane());
                Slot toSlot = duel.Battlefield.GetSlot(toSlotEnum);

                // 移動先にキャラクターがいなければ移動
                if (toSlot.GetCharacter() == null)
                {
                    ret.AddRange(DuelCalculator.CreateMoveExecutions(duel, fromSlotEnum, toSlotEnum));
                }
            }

            return ret;
        }

        /// <summary>
        /// 対象キャラクターたちのHPを吸収
        /// </summary>
        /// <param name="duel"></param>
        /// <param name="targets"></param>
        /// <param name="absorbValue"></param>
        public static List<IExecution> ProcessAbsorbHp(Duel duel, List<TargetInfo> targets, int absorbValue, ref int absorbResult)
        {
            List<IExecution> ret = new List<IExecution>();

            foreach (var target in targets)
            {
                // Every target must be a character with a CharacterId that is present on the
                // battlefield.
                int characterId = target.CharacterId.Value;
                Character character = duel.Battlefield.FindCharacter(characterId);
                // Absorb is capped so the target keeps at least 1 HP: HP 4 with absorbValue 6
                // takes 3. HP is read from duel, which the pending executions have not changed, so
                // each entry is capped against its current value.
                int absorb = ((character.GetHp() - absorbValue) > 0) ? absorbValue : character.GetHp() - 1;

                // absorbResult is added to, never reset. The caller sets its starting value and
                // receives the total taken across all targets.
                absorbResult += absorb;
                ret.AddRange(DuelCalculator.CreateHpEnhanceExecutions(duel, characterId, -absorb, true));
            }

            return ret;
        }

        /// <summary>
        /// 対象キャラクターたちのHPと攻撃力を吸収
        /// </summary>
        /// <param name="duel"></param>
        /// <param name="targets"></param>
        /// <param name="attackAbsorbValue"></param>
        /// <param name="hpAbsorbValue"></param>
        public static List<IExecution> ProcessAbsorbHpAndAttack(
            Duel duel, List<TargetInfo> targets, int attackAbsorbValue, int hpAbsorbValue, 
            ref int attackAbsorbResult, ref int hpAbsorbResult)
        {
            List<IExecution> ret = new List<IExecution>();

            foreach (var target in targets)
            {
                int characterId = target.CharacterId.Value;
                Character character = duel.Battlefield.FindCharacter(characterId);
                // This is the same cap as in ProcessAbsorbHp. Both totals accumulate into the
                // caller's ref values.
                int hpAbsorb = ((character.GetHp() - hpAbsorbValue) > 0) ? hpAbsorbValue : character.GetHp() - 1;

                hpAbsorbResult += hpAbsorb;
                ret.AddRange(DuelCalculator.CreateHpEnhanceExecutions(duel, characterId, -hpAbsorb, false));

                // Attack is also kept at 1 or more: attack 2 with attackAbsorbValue 5 takes 1.
                int attackAbsorb = ((character.GetAttack() - attackAbsorbValue) > 0) ? attackAbsorbValue : character.GetAttack() - 1;
                attackAbsorbResult += attackAbsorb;
                ret.AddRange(DuelCalculator.CreateAttackEnhanceExecutions(duel, characterId, -attackAbsorb, false));
                // One summary execution with both negative amounts follows the separate HP and
                // attack changes, the same pattern ProcessEnhanceAttackAndHp uses.
                ret.Add(new EnhanceAttackAndHpExecution(characterId, -attackAbsorb, -hpAbsorb));
            }

            return ret;
        }

        /// <summary>
        /// 移動可能な場所が存在するかを返す
        /// </summary>
        /// <param name="charSlotList"></param>
        /// <param name="moveSlot"></param>
        /// <returns></returns>
        public static bool CanMoveTo(List<SlotDistancePair> charSlotList, Slot moveSlot)
        {
            // Three checks run in order. A slot flagged DisableMoveTo is never a destination. A
            // slot flagged DisableMoveToWithoutCharacter needs a character in it. Otherwise, the
            // slot must not already appear in charSlotList.
            if (moveSlot.Flags.Contains(SlotFlag.DisableMoveTo))
            {
                // 移動先に指定できないスロットである
                return false;
            }
            else if (moveSlot.HasFlag(SlotFlag.DisableMoveToWithoutCharacter) && moveSlot.GetCharacter() == null)
            {
                // キャラクターがいなければ移動できないスロット
                return false;
            }
            else
            {
                foreach (var cs in charSlotList)
                {
                    if (cs.Slot == moveSlot)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// 同じ距離のスロットにいるキャラをシャッフルする
        /// </summary>
        /// <param name="charSlotList"></param>
        public static void RandomShuffleSameDistance(List<SlotDistancePair> charSlotList)
        {
            // charSlotList must be non-empty, since element 0 is read up front. Entries of equal
            // distance must sit next to each other, since only adjacent runs are shuffled
            // together.
            int i = 0;
            int j = i + 1;
            int n = charSlotList.Count;
            float d = charSlotList[0].Distance;

            // [i, j) is the current run of entries whose distance matches d, the distance of the
            // run's first entry. j grows until a different distance or the end of the list.
            while (i < n)
            {
                if ((j < n) && charSlotList[j].IsSameDistance(d))
                {
                    ++j;
                }
                else
                {
                    // The run is shuffled with Fisher–Yates: pick an index below range, shrink
                    // range, and swap the pick into the last open place. For distances [1, 2, 2,
                    // 2, 3], only positions 1 to 3 are shuffled; runs of length 1 stay as they
                    // are.
                    int range = j - i;

                    while (range > 1)
                    {
                        int rand = RANDOM.Next(0, range);
                        --range;
                        SlotDistancePair tmp = charSlotList[i + rand];
                        charSlotList[i + rand] = charSlotList[i + range];
                        charSlotList[i + range] = tmp;
                    }

                    // The next run starts at j, and d is refreshed only while entries remain.
                    i = j;
                    if (i < n)
                    {
                        d = charSlotList[i].Distance;
                    }
                    j = i + 1;
                }
            }
        }

        /// <summary>
        /// キャラクターのHPを与えた値に設定する
        /// </summary>
        /// <param name="duel"></param>
        /// <param name="target"></param>
        /// <param name="ratio"></param>
        public static List<IExecution> SetCharacterCurrentHpByRatio(Duel duel, int targetId, int ratio)
        {
            List<IExecution> ret = new List<IExecution>();
            Character character = duel.Battlefield.FindCharacter(targetId);
            int currentHp = character.GetHp();
            // ratio is a percentage. HP 6 with ratio 150 asks MultiplyDecimal for 6 × 1.5, and
            // rounding is decided there.
            int afterHp = DuelCalculator.MultiplyDecimal(currentHp, ((decimal)ratio) / 100);

            if (afterHp > character.MaxHP)
            {
                // This is queued before SetCharacterHp, so max HP is already at least afterHp when
                // the new HP is set.
                ret.Add(new SetCharacterMaxHp(targetId, afterHp, false));
            }

            // The change passed along is afterHp minus the current HP, which is negative when
            // ratio is below 100.
            ret.Add(new SetCharacterHp(targetId, afterHp, afterHp - currentHp, true, true));

            return ret;
        }

        /// <summary>
        /// ターゲットの分ゲームキャラのコピーを作る
        /// </summary>
        /// <param name="duel"></param>
        /// <param name="target"></param>
        /// <param name="sourceId"></param>
        /// <param name="isCopyStatus"></param>
        /// <returns></returns>
        public static List<IExecution> CreateMirrorImage(
            Duel duel, List<TargetInfo> targets, int sourceId, Dictionary<string, string> parameters, bool isCopyStatus)
        {
            List<IExecution> ret = new List<IExecution>();

            // The source must be a character on the battlefield. Its controller and name define
            // every copy.
            Character source = duel.Battlefield.FindCharacter(sourceId);
            PlayerNo playerNo = source.Controller;
            string name = source.Name;

            foreach (var target in targets)
            {
                // Each copy reuses the target's own character id.
                int cardId = target.CharacterId.Value;
                EvtaRel.Data.CardData cardData = duel.CardFactory.GetCardData(name);
                // This CardDesc supplies the id and name for the TargetInfo built below.
                CardDesc cardDesc = new CardDesc(name, cardId, 1, playerNo, cardData.cost, true, false, false);

                // オリジナルのステータスをコピー
                if (isCopyStatus)
				{
                    // Source stats are read from the current duel state.
                    int atk = source.GetAttack();
                    int hp = source.GetHp();
                    ret.Add(new SetCharacterAtk(cardId, atk));
                    ret.Add(new SetCharacterBaseHp(cardId, hp, isSetMaxHp: true));
                    // Target stats are read from duel, which the Set executions just queued have
                    // not changed. So the enhancement amounts are the gap from the target's
                    // current stats: source attack 5 against target attack 2 gives +3.
                    Character target_character = duel.Battlefield.FindCharacter(cardId);
                    int attack_enhance = atk - target_character.GetAttack();
                    int hp_enhance = hp - target_character.GetHp();
                    ret.Add(new EnhanceAttackAndHpExecution(cardId, attack_enhance, hp_enhance));
                }

                // ダミーのコンディションをセットする
                int conditionId = duel.GetNextConditionId();
                TargetInfo targetInfo = new TargetInfo(target.PlayerNo, target.SlotEnum, cardDesc.CardId, cardDesc.Name);

                ret.Add(new RegisterConditionId(conditionId));

                Condition condition = ConditionFactory.Create(duel, sourceId, conditionId, targetInfo, parameters);

                if (condition != null)
                {
                    ret.AddRange(ConditionFactory.CreateSetConditionExecution(
                        duel, targetInfo.CharacterId.Value, condition));
                }
            }

            return ret;
        }

        public static List<IExecution> ProcessDistanceDecrementDamage(
            Duel duel, int id, TargetInfo target, int line, int lane, int targetLine, int targetLane, int damage, int decrement)
        {
            List<IExecution> ret = new List<IExecution>();
            int distance = System.Math.Abs(lane - targetLane) + System.Math.Abs(line - targetLine);
            int afterDamage = damage - decrement * distance;
            // Goes through ProcessDamage, so area blocks, character blocks and the clone-based
            // simulation all apply.
            ret.AddRange(ProcessDamage(duel, id, new List<TargetInfo> { target }, afterDamage));

            return ret;
        }

        public static List<IExecution> AddTokenCardToLibrary(Duel duel, PlayerNo playerNo, string cardName)
        {
            List<IExecution> ret = new List<IExecution>();
            // The token is a level 1 card that carries its card data's cost.
            int cardId = duel.GetNextTokenId(playerNo);
            EvtaRel.Data.CardData cardData = duel.CardFactory.GetCardData(cardName);
            CardDesc cardDesc = new CardDesc(cardName, cardId, 1, playerNo, cardData.cost, true, false, false);
            // RegisterTokenCard is queued ahead of AddCardToLibrary for the same id.
            ret.Add(new RegisterTokenCard(playerNo, cardDesc));
            ret.Add(new AddCardToLibrary(playerNo, cardId));

            return ret;
        }

        public static List<IExecution> ProcessGetSlotResource(Duel duel, PlayerNo playerNo, SlotEnum slotEnum)
        {
            List<IExecution> executions = new List<IExecution>();

            Slot slot = duel.Battlefield.GetSlot(slotEnum);
            // A slot without a resource yields an empty list.
            if (slot.HasResource())
            {
                slot.ForeachSlotCondition(slotCondition =>
                {
                    if (slotCondition is CosmicCubeCondition cosmicCubeCondition)
                    {
                        Player player = duel.GetPlayer(playerNo);
                        // The gain is capped at the player's maximum, and a player already at or
                        // above it keeps the current count. 8 of 10 with 3 shards gives 10; 12 of
                        // 10 stays 12. The third argument below is the shard count, not the capped
                        // gain.
                        int newCount = (player.ResourceCount < player.MaxResourceCount) ? System.Math.Min(
                            player.ResourceCount + cosmicCubeCondition.ShardCount, player.MaxResourceCount) :
                            player.ResourceCount;
                        executions.Add(new SetPlayerResourceCount(
                            playerNo, newCount, cosmicCubeCondition.ShardCount));
                        // The cube condition is removed and the cube dropped as consumed, after
                        // the resource change in the list.
                        executions.Add(new RemoveSlotCondition(slotEnum, cosmicCubeCondition.ConditionId));
                        executions.Add(
                            new DropCosmicCube(slotEnum, cosmicCubeCondition.ShardCount,
                                EvtaRel.Duel.Execution.DropCosmicCube.CubeState.Consumed));
                    }
                });
            }

            return executions;
        }

        public static List<IExecution> ProcessDestroySlotResource(Duel duel, SlotEnum slotEnum)
        {
            List<IExecution> executions = new List<IExecution>();

            Slot slot = duel.Battlefield.GetSlot(slotEnum);
            if (slot.HasResource())
            {
                slot.ForeachSlotCondition(slotCondition =>
                {
                    if (slotCondition is CosmicCubeCondition cosmicCubeCondition)
                    {
                        // A destroyed cube gives no resource. It is removed and dropped as
                        // destroyed.
                        executions.Add(new RemoveSlotCondition(slotEnum, cosmicCubeCondition.ConditionId));
                        executions.Add(
                            new DropCosmicCube(slotEnum, cosmicCubeCondition.ShardCount, 
                                EvtaRel.Duel.Execution.DropCosmicCube.CubeState.Destroyed));

                        // スロットに破壊マーク訓練持ちのキャラクターがいれば処理
                        List<Slot> clist = duel.Battlefield.GetCharacterSlots();
                        // Each slot returned by GetCharacterSlots is expected to hold a character.
                        // Every character with a ResourceDestroyMarkCondition gets its stack
                        // raised by one per destroyed cube, computed from the count as it is now,
                        // not from pending increments.
                        foreach (Slot s in clist)
                        {
                            Character c = s.GetCharacter();
                            ResourceDestroyMarkCondition resourceDestroyMarkCondition = c.GetCondition<ResourceDestroyMarkCondition>();
                            if (resourceDestroyMarkCondition != null)
                            {
                                executions.Add(new SetStackConditionValue(c.CardId, resourceDestroyMarkCondition.ConditionId, resourceDestroyMarkCondition.StackCount + 1));
                            }
                        }
                    }
                });
            }

            return executions;
        }

        public static List<IExecution> ProcessAddPlayerResource(Duel duel, PlayerNo playerNo, int addCount, int sourceId)
        {
            List<IExecution> executions = new List<IExecution>();

            Player player = duel.GetPlayer(playerNo);
            // For a player with IgnoreConsumeResource, a negative amount becomes 0, so no resource
            // is lost.
            if(player.IgnoreConsumeResource)
                addCount = System.Math.Max(addCount, 0);

            // Losses and zero apply in full and are floored at 0 below. Gains are capped at the
            // maximum and do nothing when the count is already at or over it. For example, 3 with
            // -5 gives 0, 9 of 10 with +3 gives 10, and 12 of 10 with +2 stays 12.
            int afterCount = (addCount <= 0) 
                ? player.ResourceCount + addCount
                : (player.ResourceCount < player.MaxResourceCount) ? System.Math.Min(
                    player.ResourceCount + addCount, player.MaxResourceCount) : player.ResourceCount;
            afterCount = System.Math.Max(afterCount, 0);

            bool battleLineAttackContainsTargetCharacter = 
                DuelCalculator.IsBattleLineAttackContainsTargetCharacter(duel, playerNo, sourceId, true, true, true);

            // リソースゲイン・ロストログ
            executions.Add(new SetPlayerResourceCount(playerNo, afterCount, addCount, battleLineAttackContainsTargetCharacter: battleLineAttackContainsTargetCharacter));

            return executions;
        }

        public static List<IExecution> ProcessDropCosmicCube(Duel duel, int sourceId, SlotEnum slotEnum, int shardCount)
        {
            List<IExecution> executions = new List<IExecution>();
            
            // A fresh condition id is registered before the cube condition that uses it is placed
            // on the slot.
            int conditionId = duel.GetNextConditionId();
            executions.Add(new RegisterConditionId(conditionId));

            CosmicCubeCondition cosmicCubeCondition = new CosmicCubeCondition(
                sourceId, conditionId, shardCount, isAddPlayerResource: true,
                state: EvtaRel.Duel.Execution.DropCosmicCube.CubeState.Dropped);
            
            executions.Add(new SetSlotCondition(slotEnum, cosmicCubeCondition));
            // The condition's own add-time executions follow SetSlotCondition in the list.
            executions.AddRange(cosmicCubeCondition.ProcessAddCondition(duel, slotEnum));

            return executions;
        }

        public static List<IExecution> ProcessTransformCharacter(Duel duel, PlayerNo pno, int sourceId, int targetId, string targetName, int? afterAttack = null, int? afterHp = null)
        {
            List<IExecution> executions = new List<IExecution>();

            // A target that is not on any slot yields an empty list.
            Slot slot = duel.Battlefield.FindSlot(targetId);
            if (slot == null)
            {
                return executions;
            }
            Character sourceCharacter = slot.GetCharacter();
            // This starts as the target itself. If the character already has a TransformCondition,
            // that condition's OriginalId is carried into the new TransformCondition.
            int originalId = targetId;

            sourceCharacter.ForeachCondition(condition =>
            {
                TransformCondition transformCondition = condition as TransformCondition;
                if (transformCondition != null)
                {
                    originalId = transformCondition.OriginalId;
                }
                else
                {
                    // Every other condition on the character is removed. The TransformCondition
                    // itself is not removed here.
                    executions.AddRange(condition.ProcessRemoveCondition(duel, sourceCharacter.CardId));
                }
            });

            // エリアコンディションの解除
            executions.AddRange(duel.Battlefield.CreateRemoveAreaConditionExecution(sourceCharacter.CardId));
            // Area conditions sourced from this character are removed. Those that list it among
            // their affected cards drop it.
            duel.Battlefield.ForeachAreaCondition(areaCondition =>
            {
                if (areaCondition.SourceId == sourceCharacter.CardId)
                {
                    executions.AddRange(areaCondition.ProcessRemoveCondition(duel));
                }
                else if (areaCondition.EffectCardList.Contains(sourceCharacter.CardId))
                {
                    executions.Add(new SetAreaConditionEffectCharacter(
                        areaCondition.ConditionId, sourceCharacter.CardId, false));
                }
            });

            // 変身先のキャラクターの情報を作成する
            int newCardId = duel.GetNextTokenId(pno);
            CardDesc sourceCard = duel.FindCardDesc(sourceId);
            EvtaRel.Data.CardData targetData = duel.CardFactory.GetCardData(targetName);
            // The level is the current character's level capped by the new card data: level 5 into
            // a card with maxCardLevel 3 gives 3.
            int newCardLevel = System.Math.Min(sourceCharacter.Level, targetData.maxCardLevel);
            // Owner and cost come from the card identified by sourceId, not from the transformed
            // character.
            CardDesc newCard = new CardDesc(
                targetName, newCardId, newCardLevel, sourceCard.Owner, sourceCard.CardCost, 
                true, false, false);
            executions.Add(new RegisterTokenCard(pno, newCard));

            // Null overrides fall back to the base attack and HP Character computes for the new
            // card. The variation values are the difference from the character's current stats:
            // current attack 4 and new attack 6 gives +2.
            int attack = (afterAttack == null) ?
                Character.CalculateBaseAttack(duel.DuelType, newCard, targetData, duel.CardEnhanceTable.EnhanceTable) : (int)afterAttack;
            int attackVariationValue = attack - sourceCharacter.GetAttack();
            int hp = (afterHp == null) ?
                Character.CalculateBaseHp(duel.DuelType, newCard, targetData, duel.CardEnhanceTable.EnhanceTable) : (int)afterHp;
            int hpVariationValue = hp - sourceCharacter.GetHp();

            // 変身する
            executions.Add(new TransformCharacter(
                slot.SlotEnum, sourceCharacter.CardId, newCard.CardId, attack, attackVariationValue, hp, hpVariationValue));

            // フラグ処理
            executions.Add(new UnsetCharacterFlag(newCard.CardId, CharacterFlag.ProcessMyLeaderAbility));
            // Both leader-ability flags and the ETB flag are cleared on the new card.
            executions.Add(new UnsetCharacterFlag(newCard.CardId, CharacterFlag.ProcessOpponentLeaderAbility));

            // 変身元のキャラクターの挙動を適応しない
            executions.Add(new UnsetCharacterFlag(newCardId, CharacterFlag.ProcessEtb));
            
            // 変身コンディションの付与
            int conditionId = duel.GetNextConditionId();
            // The TransformCondition is set last, on the new card, with the carried-forward
            // originalId.
            executions.Add(new RegisterConditionId(conditionId));
            TransformCondition transformCondition = new TransformCondition(
                sourceId, conditionId, originalId);
            executions.AddRange(ConditionFactory.CreateSetConditionExecution(
                duel, newCard.CardId, transformCondition));

            return executions;
        }

        public static List<IExecution> ProcessEnhanceAttackAndHp(Duel duel, TargetInfo target, int attackEnhance, int hpEnhance)
        {
            List<IExecution> executions = new List<IExecution>();

            // A target without a CharacterId produces nothing.
            if (target.CharacterId != null)
            {
                int characterId = target.CharacterId.Value;
                // A zero amount adds no enhancement step, but the summary execution below is added
                // even when both amounts are zero.
                if (hpEnhance != 0)
                {
                    executions.AddRange(
                        DuelCalculator.CreateHpEnhanceExecutions(duel, characterId, hpEnhance, false));
                }
                if (attackEnhance != 0)
                {
                    executions.AddRange(
                        DuelCalculator.CreateAttackEnhanceExecutions(duel, characterId, attackEnhance, false));
                }
                // ログ用(ビルドログか何か)　/　SE判定用
                executions.Add(new EnhanceAttackAndHpExecution(characterId, attackEnhance, hpEnhance));
            }

            return executions;
        }

        public static List<IExecution> ProcessEnhanceAttack(
            Duel duel, TargetInfo target, int sourceId, int attackEnhance, int? duration = null)
        {
            List<IExecution> executions = new List<IExecution>();

            if (target.CharacterId != null)
            {
                // Unlike ProcessEnhanceAttackAndHp, attack here is added through an
                // AttackEnhanceCondition with its own registered id. duration is handed to the
                // condition as given, null included.
                int conditionId = duel.GetNextConditionId();
                executions.Add(new RegisterConditionId(conditionId));
                AttackEnhanceCondition attackEnhanceCondition = new AttackEnhanceCondition(
                    sourceId, conditionId, duration, attackEnhance);


                executions.AddRange(
                    ConditionFactory.CreateSetConditionExecution(duel, target.CharacterId.Value, attackEnhanceCondition));
            }

            return executions;
        }

        public static List<IExecution> ProcessEnhanceRandomAttack(
            Duel duel, TargetInfo target, int sourceId, int minAttackEnhance, int maxAttackEnhance, int? duration = null)
        {
            // Drawn directly from RANDOM, with both bounds included.
            int attackEnhance = RANDOM.Next(minAttackEnhance, maxAttackEnhance + 1);
            return ProcessEnhanceAttack(duel, target, sourceId, attackEnhance, duration);
        }

        public static List<IExecution> ProcessCharacterDisappear(Duel duel, int sourceCardId, TargetInfo target)
        {
            List<IExecution> ret = new List<IExecution>();
            // The source card must exist, since its controller is passed as the remover. A missing
            // character yields an empty list.
            CardDesc sourceCard = duel.FindCardDesc(sourceCardId);

            if (target.CharacterId != null)
            {
                Character c = duel.Battlefield.FindCharacter(target.CharacterId.Value);
                if (c != null)
                {
                    ret.AddRange(DuelCalculator.CreateRemoveCharacterExecutions(
                        duel, c, sourceCard.Controller, AttackedType.Trigger));
                }
            }

            return ret;
        }

        public static List<IExecution> RecruitCharacterFromLibrary(Duel duel, PlayerNo pno, int targetId, TargetInfo target)
        {
            List<IExecution> ret = new List<IExecution>();
            Library library = duel.GetPlayer(pno).GetLibrary();

            // 指定したカードがライブラリに存在しなかった
            if (library.FindCardById(targetId) == null)
            {
                return ret;
            }

            // The card leaves the library before RecruitCharacter is queued, and the slot's
            // resource is passed along as in RecruitHandCard.
            ret.Add(new RemoveLibraryCard(pno, targetId, true));

            Slot recruitSlot = duel.Battlefield.GetSlot(target.SlotEnum.Value);

            ret.Add(new RecruitCharacter(target.SlotEnum.Value, targetId, recruitSlot.GetResource()));

            // The CardDesc is looked up only for its name in the record.
            CardDesc cardDesc = duel.FindCardDesc(targetId);
            List<string> mailParams = new List<string> { "Recruit", cardDesc.Name };
            ret.Add(new ActionRecord(pno, mailParams));

            return ret;
        }

        public static List<IExecution> RegisterTokenEventCard(
            Duel duel, PlayerNo pno, CardDesc sourceCard, 
            string triggerEventCardName, List<TargetInfo> targets, int order = 0, 
            Dictionary<string, string> parameters = null)
        {
            List<IExecution> ret = new List<IExecution>();

            // The event card is a token at the source card's level, with the source card's owner
            // and cost.
            int eventCardId = duel.GetNextTokenId(pno);
            CardDesc eventCardDesc = new CardDesc(triggerEventCardName, eventCardId, sourceCard.Level,
                sourceCard.Owner, sourceCard.CardCost, isToken: true, isSurrogatedCard: false, isFlipped: false);

            ret.Add(new RegisterTokenCard(pno, eventCardDesc));

            UsedTriggerEventCardInfo usedTriggerEventCardInfo = new UsedTriggerEventCardInfo(
                sourceCard.CardId, pno, targets, eventCardId, order, parameters);

            // The card is registered first. The queued info then ties the new event card id to the
            // source card id, the player, the targets, the order and the parameters.
            ret.Add(new EnqueueUsedTriggerEventCardInfo(usedTriggerEventCardInfo));

            return ret;
        }

        /// <summary>
        /// Shared by every method here and never reseeded. It is drawn from directly or used to
        /// produce seeds for local Random instances.
        /// </summary>
        private static readonly System.Random RANDOM = new System.Random();
    }
}
