/*
 * Builds the effect results for a group of card abilities: copying an opponent's used action card,
 * exiling used library cards, stat changes, slot-resource handling, slot locking and unlocking,
 * and several chained or spreading damage patterns. No method here changes the duel directly; each
 * returns a list of IExecution objects that the caller is expected to apply, so state read from
 * duel reflects the board before any of these executions run. Most methods follow the same shape:
 * parse numbers from the parameters dictionary by ParamType name, walk the targets, and append
 * executions built by TriggerHelper, DuelCalculator or the condition factories. Several methods
 * treat targets[0] as a slot and the remaining entries as characters. ChainLightning,
 * CrossChainLightning and KineticEnergy append the characters they hit to the caller's targets
 * list.
 */
using System;
using System.Collections.Generic;
using EvtaRel.Data;
using EvtaRel.Duel.Execution;

namespace EvtaRel.Duel
{
    public static partial class TriggerAction
    {
        /// <summary>
        /// 相手の直近に使用したアクションカードを1種類、手札に加える処理
        /// </summary>
        public static List<IExecution> CopyUsedOpponentActionCard(Duel duel, PlayerNo usePlayerNo, List<TargetInfo> targets)
        {
            // Collects one copy execution batch per target; the result is empty if the first
            // target's opponent has no recorded action cards.
            List<IExecution> executions = new List<IExecution>();
            // The token card is added through this clone rather than through duel itself.
            Duel clonedDuel = duel.Clone() as Duel;
            foreach (var target in targets)
            {
                PlayerNo opponent = target.PlayerNo;
                // target.PlayerNo is read as the opponent whose usage history is searched;
                // usePlayerNo is the player who receives the copy.
                Player player = duel.GetPlayer(opponent);

                //Archiveからアクションカードをリストで取得
                Archive ar = player.UseCardRecords;
                List<string> cards;
                // The archive is filtered by the ActionCard category name, so only action-card
                // usage records come back as card id strings.
                cards = ar.GetList(new List<string>() { UseCardEnum.ActionCard.ToString() });
                //もしアクションカード無ければ終了
                if (cards.Count <= 0) break;

                //コピー対象ID取得
                string copyCard = cards[RANDOM.Next(0, cards.Count)];

                //コピーカードを手札に加える
                List<IExecution> addedCopyCardExes = TriggerHelper.AddTokenCardToLibrary(clonedDuel, usePlayerNo, copyCard);
                // A card picked at random with RANDOM.Next(0, Count) is copied; if the same id
                // appears several times in the records, it is proportionally more likely to be
                // chosen.
                executions.AddRange(addedCopyCardExes);
            }
            // With several targets, a target with no action cards ends the loop through break, so
            // any targets after it get no copy either.
            return executions;
        }

        /// <summary>
        /// 指定プレイヤーのライブラリ内の使用済みカードを指定枚数までライブラリから除外し、使用済みゾーンへ送る
        /// </summary>
        public static List<IExecution> ExcludeUsedCharacterCard(Duel duel, Dictionary<string, string> parameters, List<TargetInfo> targets)
        {
            // For every target player, randomly picks up to Count library cards whose RecruitCount
            // is above zero and emits a remove-then-send-to-used-zone pair for each.
            List<IExecution> executions = new List<IExecution>();
            foreach (var target in targets)
            {
                Player player = duel.GetPlayer(target.PlayerNo);
                Library lib = player.GetLibrary();
                var mainCardList = lib.GetCardList();
                List<CardDesc> used = new List<CardDesc>();
                foreach (var mainCard in mainCardList)
                {
                    // RecruitCount > 0 is the test for a card counting as used; cards never
                    // recruited stay in the library.
                    if (mainCard.RecruitCount > 0)
                    {
                        used.Add(mainCard);
                    }
                }

                // A player with no used cards is skipped with continue, so other targets are still
                // processed.
                if (used.Count == 0) continue;

                // 指定枚数分以内で削除
                int count = int.Parse(parameters[ParamType.Count.ToString()]);

                // The loop stops at whichever runs out first. Example: 3 used cards and Count 5
                // gives 3 iterations and 6 executions; 4 used cards and Count 2 gives 2
                // iterations.
                for (int i = 0; used.Count > 0 && count > i; i++)
                {
                    // 除外カード抽選
                    int lotdNo = RANDOM.Next(0, used.Count);
                    // The index is drawn from the shrinking used list, so the same card is never
                    // picked twice.
                    CardDesc extractCard = used[lotdNo];

                    // 収録デバイスから除外
                    executions.Add(new RemoveLibraryCard(target.PlayerNo, extractCard.CardId, true));

                    // 使用済みゾーンへ
                    executions.Add(new AddCardToUsedZone(target.PlayerNo, extractCard.CardId, extractCard.IsToken));
                    // Removing the picked card keeps later draws within the remaining used cards.
                    used.RemoveAt(lotdNo);
                }
            }
            return executions;
        }

        /// <summary>
        /// アスガルドの薬草術
        ///  <para>対象のキャラクターの攻撃力を指定したパワーと同値にし、指定したHPを増やす</para>
        /// </summary>
        public static List<IExecution> AsgardianHerbalMedicine(
            Duel duel,
            Dictionary<string, string> parameters,
            List<TargetInfo> targets,
            int id)
        {
            // Sets each target's attack to a fixed value, raises its HP, and records the attack
            // and HP change as a condition.
            List<IExecution> executions = new List<IExecution>();
            int targetAttack = int.Parse(parameters[ParamType.Attack.ToString()]);
            int enhanceHp = int.Parse(parameters[ParamType.HpEnhance.ToString()]);
            // The FindCharacter result is used without a null check, so each target must still
            // have a character on the battlefield.
            foreach (var target in targets)
            {
                // キャラクター取得
                Character character = duel.Battlefield.FindCharacter((int)target.CharacterId);

                // 効果適用後の差分
                int enhanceAttack = targetAttack - character.GetAttack();

                //　攻撃力設定
                executions.Add(new SetCharacterAtk((int)target.CharacterId, targetAttack, null));

                //　HP増加
                executions.AddRange(DuelCalculator.CreateHpEnhanceExecutions(duel, (int)target.CharacterId, enhanceHp, false));

                //　条件登録
                executions.Add(new EnhanceAttackAndHpExecution((int)target.CharacterId, enhanceAttack, enhanceHp));
            }
            // The order per target is: set attack, add HP executions, then the
            // EnhanceAttackAndHpExecution that stores both deltas.
            return executions;
        }

        /// <summary>
        /// ストーム・アンド・エラディケイト
        /// </summary>
        public static List<IExecution> StormAndEradicate(Duel duel, Dictionary<string, string> parameters, List<TargetInfo> targets, int id)
        {
            // Expects targets[0] to be the slot whose resource is consumed and every later entry
            // to be a character that takes damage.
            List<IExecution> executions = new List<IExecution>();
            if (targets.Count > 0)
            {
                SlotEnum slotEnum = (SlotEnum)targets[0].SlotEnum;
                Slot slot = duel.Battlefield.GetSlot(slotEnum);
                // The resource is read from the current board before the destroy execution is
                // applied, so it is the amount that will be destroyed.
                int resource = slot.GetResource();
                // GetRange(1, Count - 1) is valid with a single target and then yields an empty
                // list, so only the destroy and lock steps run.
                List<TargetInfo> characterTargets = targets.GetRange(1, targets.Count - 1);

                int daamge = int.Parse(parameters[ParamType.Damage.ToString()]);
                // Damage scales with the resource. Example: Damage parameter 2 with 3 resource in
                // the slot gives 6 damage to each character target.
                daamge *= resource;

                executions.AddRange(
                    DestroyResource(duel, new List<TargetInfo>()
                    {
                        targets[0],
                    }));

                // LockSlots only locks the slot if it has no character and is not already locked.
                executions.AddRange(
                    LockSlots(
                        duel,
                        id,
                        new List<TargetInfo>()
                        {
                            targets[0],
                        }));

                // Executions are ordered destroy, then lock, then damage, and the caller applies
                // them in that order.
                executions.AddRange(TriggerHelper.ProcessDamage(duel, id, characterTargets, daamge));
            }

            return executions;
        }

        /// <summary>
        /// チェインライトニング（敵対象）
        /// </summary>
        /// <param name="duel"></param>
        /// <param name="parameters"></param>
        /// <param name="targets"></param>
        /// <param name="id"></param>
        /// <param name="pno"></param>
        /// <returns></returns>
        public static List<IExecution> ChainLightningEnemyTarget(Duel duel, Dictionary<string, string> parameters, List<TargetInfo> targets, int id, PlayerNo pno)
        {
            // The opponent of pno is captured by the lambda, so the chain only jumps between that
            // player's character slots.
            PlayerNo targetPlayerNo = pno.GetOppositePlayerNo();
            Func<Duel, List<Slot>> candidateFunc = (targetDuel) =>
            {
                // 敵キャラクターのみ対象
                return targetDuel.Battlefield.GetCharacterSlots(targetPlayerNo);
            };

            // The user-chosen first target is passed through unchanged; only later jumps use the
            // enemy-only candidate filter.
            return ChainLightning(duel, parameters, targets, id, candidateFunc); ;
        }

        /// <summary>
        /// チェインライトニング_ALL
        /// </summary>
        /// <param name="duel"></param>
        /// <param name="parameters"></param>
        /// <param name="targets"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public static List<IExecution> ChainLightningAllTarget(Duel duel, Dictionary<string, string> parameters, List<TargetInfo> targets, int id)
        {
            // Character slots of both players are candidates, so the chain can also hit the
            // caster's own characters.
            Func<Duel, List<Slot>> candidateFunc = (targetDuel) =>
            {
                // 味方キャラクターも対象
                return targetDuel.Battlefield.GetCharacterSlots();
            };

            return ChainLightning(duel, parameters, targets, id, candidateFunc); ;
        }
        static List<IExecution> ChainLightning(Duel duel, Dictionary<string, string> parameters, List<TargetInfo> targets, int id, Func<Duel, List<Slot>> candidateFunc)
        {
            // Shared chain logic. The first target takes a random damage roll, and each jump to
            // the nearest remaining character deals Damage less than the previous hit, until the
            // damage reaches zero or no candidate is close enough.
            List<IExecution> executions = new List<IExecution>();

            int minDamage = int.Parse(parameters[ParamType.RandomMinDamage.ToString()]);
            int maxDamage = int.Parse(parameters[ParamType.RandomMaxDamage.ToString()]);
            // Random.Next excludes its upper bound, so adding 1 makes maxDamage a possible roll;
            // the range is minDamage to maxDamage inclusive.
            int randomDamage = RANDOM.Next(minDamage, maxDamage + 1);
            int decrement = int.Parse(parameters[ParamType.Damage.ToString()]);

            // The chain only runs when exactly one starting target is given; any other count
            // returns an empty list.
            if (targets.Count == 1)
            {
                TargetInfo childtarget = targets[0];
                Slot slot = duel.Battlefield.GetSlot((SlotEnum)childtarget.SlotEnum);

                executions.AddRange(TriggerHelper.ProcessDamage(duel, id, new List<TargetInfo>() { childtarget }, randomDamage));
                // Example: a roll of 5 with Damage 2 deals 5, then 3, then 1 on successive hops,
                // after which the value drops to -1 and the loop ends.
                randomDamage -= decrement;

                // otherSlots holds every slot already hit, so no character is struck twice in one
                // chain.
                List<Slot> otherSlots = new List<Slot>() { slot };
                while (randomDamage > 0)
                {
                    // Candidates are fetched again from duel on each pass, and the board has not
                    // yet changed because the executions are not applied.
                    List<Slot> candidates = candidateFunc(duel);
                    candidates.Remove(slot);
                    foreach (Slot otherSlot in otherSlots)
                    {
                        candidates.Remove(otherSlot);
                    }
                    // The chain ends early when every candidate has already been hit.
                    if (candidates.Count == 0) break;

                    // The search starts from the most recently hit slot, so the chain moves from
                    // character to character rather than spreading out from the first target;
                    // Targetting.RANDOM is passed along to the search.
                    List<Slot> nextTarget = Targetting.GetNearestTarget(duel, slot, candidates, Targetting.RANDOM, 1);
                    var dist = DuelCalculator.GetSlotDistance(slot.SlotEnum, nextTarget[0].SlotEnum);
                    // Only candidates at slot distance 0 or 1 from the current slot can continue
                    // the chain; the nearest one being two or more away stops it.
                    if (dist >= 2) break;

                    slot = nextTarget[0];
                    otherSlots.Add(slot);
                    // Candidate slots come from GetCharacterSlots, and the character is used
                    // without a null check.
                    Character character = slot.GetCharacter();
                    var newTarget = new TargetInfo(slot.PlayerNo, slot.SlotEnum, character.CardId, character.Name);
                    // The new hit is appended to the caller's targets list, so later processing
                    // sees every character the chain struck.
                    targets.Add(newTarget);
                    executions.AddRange(TriggerHelper.ProcessDamage(duel, id, new List<TargetInfo>() { newTarget }, randomDamage));
                    randomDamage -= decrement;
                }
            }


            return executions;
        }

        /// <summary>
        /// クロスチェインライトニング
        /// </summary>
        public static List<IExecution> CrossChainLightning(Duel duel, Dictionary<string, string> parameters, List<TargetInfo> targets, int id)
        {
            // Deals a random damage roll to targets[0], then walks outward from its slot along its
            // line and lane in four directions, hitting enemy characters with distance-reduced
            // damage.
            List<IExecution> executions = new List<IExecution>();

            int minDamage = int.Parse(parameters[ParamType.RandomMinDamage.ToString()]);
            int maxDamage = int.Parse(parameters[ParamType.RandomMaxDamage.ToString()]);
            int damage = RANDOM.Next(minDamage, maxDamage + 1);
            int decrement = int.Parse(parameters[ParamType.Damage.ToString()]);

            // targets[0] must be a slot target; its line and lane are kept as the origin for every
            // distance calculation.
            Slot slot = duel.Battlefield.GetSlot((SlotEnum)targets[0].SlotEnum);
            int lane = slot.GetLane();
            int line = slot.GetLine();
            // The effect's owner comes from the card's Controller, so characters controlled by
            // that player halt a direction instead of being damaged.
            PlayerNo sourcePlayer = duel.FindCardDesc(id).Controller;

            // 最初の対象へダメージ
            executions.AddRange(TriggerHelper.ProcessDamage(duel, id, new List<TargetInfo>() { targets[0] }, damage));

            // 指定位置の敵キャラクターへ距離減衰ダメージ
            Func<int, int, List<IExecution>> func = (line_, lane_) =>
            {
                // Returns an empty list when the slot holds no character or an allied one, and the
                // direction loops use that empty result as their stop signal.
                List<IExecution> result = new List<IExecution>();

                SlotEnum slotEnum = Slot.GetSlotEnum(line_, lane_);
                Slot target = duel.Battlefield.GetSlot(slotEnum);
                Character character = target.GetCharacter();
                if (character == null || character.Controller == sourcePlayer) return result;

                var targetInfo = new TargetInfo(target.PlayerNo, target.SlotEnum, character.CardId, character.Name);
                // Both the origin and the hit position are passed, so TriggerHelper works out the
                // reduction from the base damage and the decrement.
                result.AddRange(TriggerHelper.ProcessDistanceDecrementDamage(duel, id, targetInfo, line, lane, line_, lane_, damage, decrement));
                // Each hit character is appended to the caller's targets list.
                targets.Add(targetInfo);

                return result;
            };

            //前列
            for (int nextLine = line + 1; nextLine <= Battlefield.FourthLine; nextLine++)
            {
                // Moves toward higher line numbers up to FourthLine; the first empty or allied
                // slot ends this direction, so gaps are never jumped over.
                var result = func(nextLine, lane);
                if (result.Count <= 0)
                {
                    // A zero-count result also stops the direction if
                    // ProcessDistanceDecrementDamage itself returns nothing for a valid enemy.
                    break;
                }
                executions.AddRange(result);
            }
            // 後列
            for (int nextLine = line - 1; nextLine >= Battlefield.FirstLine; nextLine--)
            {
                // Mirrors the loop above toward lower line numbers, down to FirstLine.
                var result = func(nextLine, lane);
                if (result.Count <= 0)
                {
                    break;
                }
                executions.AddRange(result);
            }
            // 右列
            for (int nextLane = lane + 1; nextLane <= Battlefield.RightLane; nextLane++)
            {
                // Walks the origin's line toward RightLane with the same stop rule.
                var result = func(line, nextLane);
                if (result.Count <= 0)
                {
                    break;
                }
                executions.AddRange(result);
            }
            // 左列
            for (int nextLane = lane - 1; nextLane >= Battlefield.LeftLane; nextLane--)
            {
                // Walks toward LeftLane last; the origin slot itself is never revisited, because
                // each loop starts one step away.
                var result = func(line, nextLane);
                if (result.Count <= 0)
                {
                    break;
                }
                executions.AddRange(result);
            }

            return executions;
        }

        /// <summary>
        /// 運動エネルギー
        /// </summary>
        /// <param name="duel"></param>
        /// <param name="parameters"></param>
        /// <param name="targets"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public static List<IExecution> KineticEnergy(Duel duel, Dictionary<string, string> parameters, List<TargetInfo> targets, int id)
        {
            // Deals the same fixed damage to every character around targets[0]'s character and
            // appends them to targets.
            List<IExecution> executions = new List<IExecution>();

            // targets[0] must carry a CharacterId; the surrounding slots are looked up from that
            // character's position.
            var surroundCharacters = duel.Battlefield
                .FindSurroundCharacter((int)targets[0].CharacterId);

            List<TargetInfo> allTargets = new List<TargetInfo>();
            foreach (Slot surroundCharacter in surroundCharacters)
            {
                // Each returned slot's character is used without a null check, so
                // FindSurroundCharacter is expected to return only occupied slots.
                var ch = surroundCharacter.GetCharacter();
                var chInfo = new TargetInfo(ch.Controller, surroundCharacter.SlotEnum, ch.CardId, ch.Name);
                allTargets.Add(chInfo);
            }

            int damage = int.Parse(parameters[ParamType.Damage.ToString()]);
            executions.AddRange(
                TriggerHelper.ProcessDamage(duel, id, allTargets, damage));
            // The new targets are appended after the damage executions are built, so targets[0]
            // stays first in the list.
            targets.AddRange(allTargets);

            return executions;
        }

        /// <summary>
        /// 複合的意志
        /// </summary>
        /// <param name="duel"></param>
        /// <param name="parameters"></param>
        /// <param name="targets"></param>
        /// <returns></returns>
        public static List<IExecution> CombinedWillpower(Duel duel, Dictionary<string, string> parameters, List<TargetInfo> targets)
        {
            // For each target, computes the HP above the HpValue threshold and passes half of it
            // and its negative to ProcessEnhanceAttackAndHp.
            List<IExecution> executions = new List<IExecution>();

            // HpValue is used as the amount of HP subtracted before halving.
            int uses = int.Parse(parameters[ParamType.HpValue.ToString()]);
            foreach (var target in targets)
            {
                Character character = duel.Battlefield.FindCharacter((int)target.CharacterId);
                //HPの50%を底上げする
                int usedHp = character.GetHp() - uses;
                //結果が負の場合はスキップ
                int plusResult = DuelCalculator.MultiplyDecimal(usedHp, 0.5m);
                // A plusResult of exactly zero is not skipped, so an enhancement of 0 and -usedHp
                // is still produced.
                if (plusResult < 0) continue;

                executions.AddRange(TriggerHelper.ProcessEnhanceAttackAndHp(
                    duel,
                    target,
                    plusResult,
                    -usedHp));
            }

            return executions;
        }

        /// <summary>
        /// ターゲットに格納された配置先のリソースをすべて取得し、プレイヤーの使用可能リソースに加算する
        /// </summary>
        public static List<IExecution> GetResource(Duel duel, PlayerNo playerNo, List<TargetInfo> targets)
        {
            // Takes each target slot's resource for playerNo, running the executions on a clone so
            // that later targets see the earlier results.
            List<IExecution> executions = new List<IExecution>();

            // The clone absorbs the simulated executions, and the real duel only changes when the
            // caller applies the returned list.
            Duel clonedDuel = duel.Clone() as Duel;

            foreach (var target in targets)
            {
                List<IExecution> exes = new List<IExecution>();

                // 対象ターゲットのスロットリソースを全部取得
                exes.AddRange(
                    TriggerHelper.ProcessGetSlotResource(
                        clonedDuel,
                        playerNo,
                        (SlotEnum)target.SlotEnum));

                // 疑似デュエル
                foreach (var exe in exes)
                {
                    // Applying each batch immediately keeps the next ProcessGetSlotResource call
                    // consistent with the board after the previous slot has been emptied.
                    exe.Execute(clonedDuel);
                }

                // 実行内容の保存
                executions.AddRange(exes);
            }

            return executions;
        }

        /// <summary>
        /// 対象スロットのリソースを全部取得し、対象キャラのHP値を上昇させる
        /// </summary>
        public static List<IExecution> TacticalRetrieval(Duel duel, int sourceId, PlayerNo playerNo, List<TargetInfo> targets, Dictionary<string, string> parameters)
        {
            // targets[0] is the slot whose resource is taken; every later target character gets an
            // HpEnhanceCondition owned by sourceId.
            List<IExecution> executions = new List<IExecution>();

            // 指定したスロットリソースを全部取得
            SlotEnum targetSlot = (SlotEnum)targets[0].SlotEnum;
            executions.AddRange(
                TriggerHelper.ProcessGetSlotResource(
                    duel,
                    playerNo,
                    targetSlot));

            // HP上昇パラメータ
            int hp = int.Parse(parameters[ParamType.HpEnhance.ToString()]);

            // The first entry is excluded because it identifies the slot, not a character to
            // strengthen.
            var targets2 = targets.GetRange(1, targets.Count - 1);
            foreach (var target2 in targets2)
            {
                Character target = duel.Battlefield.FindCharacter((int)target2.CharacterId);

                // Characters no longer on the battlefield are skipped silently.
                if (target == null) continue;

                int targetCardId = target.CardId;

                // 条件登録
                int conditionId = duel.GetNextConditionId();
                // The condition id is registered before the condition is attached, so the set
                // execution refers to an id the duel already knows.
                executions.Add(
                    new RegisterConditionId(conditionId));

                HpEnhanceCondition condition = new HpEnhanceCondition(sourceId, conditionId, hp, null);
                executions.AddRange(
                    ConditionFactory.CreateSetConditionExecution(
                        duel,
                        targetCardId,
                        condition));
            }
            return executions;
        }

        /// <summary>
        /// 対象スロットリソースを破壊する
        /// </summary>
        public static List<IExecution> DestroyResource(Duel duel, List<TargetInfo> targets)
        {
            // Builds one destroy-resource batch per target slot, in target order; the executions
            // carry no character checks.
            List<IExecution> executions = new List<IExecution>();
            foreach (var target in targets)
            {
                executions.AddRange(
                    TriggerHelper.ProcessDestroySlotResource(
                        duel,
                        (SlotEnum)target.SlotEnum));
            }
            return executions;
        }

        /// <summary>
        /// 対象スロットリソースを破壊して値を記録する
        /// </summary>
        public static List<IExecution> DestroyResourceAndSave(Duel duel, int sourceId, List<TargetInfo> targets)
        {
            // Destroys each target slot's resource and stores the slot's resource value in the
            // source character's ResourceStackCondition.
            List<IExecution> executions = new List<IExecution>();
            Character character = duel.Battlefield.FindCharacter(sourceId);
            if (character == null)
            {
                // If the source character is gone, nothing is destroyed or recorded.
                return executions;
            }

            foreach (var target in targets)
            {
                executions.AddRange(
                    TriggerHelper.ProcessDestroySlotResource(
                        duel,
                        (SlotEnum)target.SlotEnum));

                //リソースを記録
                Slot tragetSlot = duel.Battlefield.GetSlot((SlotEnum)target.SlotEnum);
                // The resource is read from duel after the destroy executions are built but before
                // they are applied.
                int resource = tragetSlot.GetResource();

                ResourceStackCondition condition = character.GetCondition<ResourceStackCondition>();
                if (condition != null)
                {
                    // The live condition is updated here and through SetStackConditionValue as
                    // well; with several targets each one overwrites the value, so the last slot's
                    // resource is what remains.
                    condition.StackCount = resource;
                    executions.Add(new SetStackConditionValue(sourceId, condition.ConditionId, resource));
                }
            }
            return executions;
        }

        public static List<IExecution> UseSavedResourceAndDamage(Duel duel, int sourceId, List<TargetInfo> targets, Dictionary<string, string> parameters)
        {
            // Reads the value saved by DestroyResourceAndSave and turns it into damage against the
            // targets.
            List<IExecution> executions = new List<IExecution>();
            Character character = duel.Battlefield.FindCharacter(sourceId);
            if (character == null)
            {
                return executions;
            }

            //記録が無い場合は何もしない
            ResourceStackCondition condition = character.GetCondition<ResourceStackCondition>();
            // Returns no executions when the source has no ResourceStackCondition or the stored
            // count is zero.
            if (condition == null || condition.StackCount == 0)
            {
                return executions;
            }

            // Example: Damage parameter 3 with a stored count of 4 deals 12 to each target.
            int damage = int.Parse(parameters[ParamType.Damage.ToString()]) * condition.StackCount;
            executions.AddRange(TriggerHelper.ProcessDamage(duel, sourceId, targets, damage));

            return executions;
        }

        /// <summary>
        /// ターゲットスロット上のキャラクターをKOさせ、スロットをロックする
        /// </summary>
        public static List<IExecution> KnockOutAndLockSlot(Duel duel, int id, List<TargetInfo> targets)
        {
            // For each target slot holding a character, emits a KnockOut of type EventCard and, if
            // the slot is not already locked, a ReserveLockSlot flag.
            List<IExecution> executions = new List<IExecution>();
            foreach (var target in targets)
            {
                // KO
                Slot slot = duel.Battlefield.GetSlot((SlotEnum)target.SlotEnum);
                Character character = slot.GetCharacter();
                // Empty slots produce nothing, so they are neither knocked out nor locked.
                if (character != null)
                {
                    executions.AddRange(KnockOut(duel, new List<TargetInfo>() { target }, id, AttackedType.EventCard));

                    // ロックが未設定ならロックする
                    if (!slot.IsLocked())
                        executions.Add(new SetSlotFlag((SlotEnum)target.SlotEnum, SlotFlag.ReserveLockSlot, true));
                }
            }

            return executions;
        }

        /// <summary>
        /// ロック対象のスロットをロックする
        /// </summary>
        public static List<IExecution> LockSlots(Duel duel, int id, List<TargetInfo> targets)
        {
            // Locks only slots that are both empty and not already locked; occupied slots are left
            // alone.
            List<IExecution> executions = new List<IExecution>();
            foreach (var target in targets)
            {
                // キャラクターが配置されておらずロック状態でなければロックする
                Slot slot = duel.Battlefield.GetSlot((SlotEnum)target.SlotEnum);
                if (slot.GetCharacter() == null && !slot.IsLocked())
                {
                    // The lock executions come from DuelCalculator with id as the source of the
                    // lock.
                    executions.AddRange(DuelCalculator.CreateLockSlotExecution(duel, id, (SlotEnum)target.SlotEnum));
                }
            }
            return executions;
        }

        /// <summary>
        /// ロック対象のスロットのロックを解除する
        /// </summary>
        public static List<IExecution> UnLockSlots(Duel duel, List<TargetInfo> targets)
        {
            // Removes every LockSlotCondition on each locked target slot; other slot conditions
            // stay.
            List<IExecution> executions = new List<IExecution>();
            foreach (var target in targets)
            {
                Slot targetSlot = duel.Battlefield.GetSlot((SlotEnum)target.SlotEnum);
                if (targetSlot.IsLocked())
                {
                    // The callback adds to executions through the closure, so a slot with several
                    // lock conditions gets one removal batch per condition.
                    targetSlot.ForeachSlotCondition(slotCondition =>
                    {
                        if (slotCondition is LockSlotCondition)
                        {
                            executions.AddRange(SlotConditionFactory.CreateRemoveSlotConditionExecutions(duel, targetSlot.SlotEnum, slotCondition.ConditionId));
                        }
                    });
                }
            }
            return executions;
        }

        /// <summary>
        /// ロック解除と回復
        /// </summary>
        public static List<IExecution> UnlockSlotAndHeal(Duel duel, int id, List<TargetInfo> targets, Dictionary<string, string> parameters)
        {
            // targets[0] is the slot to unlock; every later entry is a character to heal by
            // HpEnhance.
            List<IExecution> executions = new List<IExecution>();

            if (targets.Count > 0)
            {
                // ロック解除
                executions.AddRange(UnLockSlots(duel, new List<TargetInfo>() { targets[0] }));

                // HP回復
                // ※指定しているターゲットがバグらないように、1番目を省いたデータで回復値を算出する
                var targets2 = targets.GetRange(1, targets.Count - 1);
                // HpEnhance is only parsed when at least one target exists; an empty targets list
                // returns early without reading parameters.
                int hp = int.Parse(parameters[ParamType.HpEnhance.ToString()]);
                foreach (var target in targets2)
                {
                    Character target2 = duel.Battlefield.FindCharacter((int)target.CharacterId);
                    // Characters no longer found are skipped, and so is any character whose
                    // GetHp() is negative.
                    if (target2 != null && target2.GetHp() >= 0)
                    {
                        int cardId = target2.CardId;
                        executions.AddRange(DuelCalculator.CreateHpEnhanceExecutions(duel, cardId, hp, true));
                    }
                }
            }

            return executions;
        }

        /// <summary>
        /// Makes one independent probability roll per target and, on success, runs
        /// AddPlayerResource for that target alone.
        /// </summary>
        public static List<IExecution> AddPlayerResourceUsingProbability(Duel duel, List<TargetInfo> targets, Dictionary<string, string> parameters, int id)
        {
            List<IExecution> executions = new List<IExecution>();

            foreach (var target in targets)
            {
                // 確率を取得
                int prob = int.Parse(parameters[ParamType.TargetProbability.ToString()]);
                // TargetProbability is parsed again on every iteration, so each target uses the
                // same chance but gets its own roll.
                if (DuelCalculator.CalculateRandomByProbability(prob))
                {
                    executions.AddRange(
                        AddPlayerResource(duel, new List<TargetInfo>() { target }, parameters, id));
                }
            }

            return executions;
        }
    }
}
