/*
 * Turns card trigger effects into lists of IExecution objects that the caller runs later; the duel
 * itself is not changed here. Each method reads its numbers from the string parameter map, walks
 * the target list, and asks TriggerHelper, DuelCalculator or a condition factory for the
 * executions. Methods that grant a condition first take a fresh id from duel.GetNextConditionId
 * and emit RegisterConditionId before any set-condition execution. Where a later step must see the
 * result of an earlier one, the method clones the duel and applies executions to the clone. Random
 * choices use the class's shared RANDOM.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvtaRel.Data;
using EvtaRel.Duel.Execution;

namespace EvtaRel.Duel {
	public static partial class TriggerAction {
		/// <summary>
		/// Every target takes the same amount, and the attacker id is passed along to
		/// ProcessDamage. int.Parse throws if the "Damage" key is missing or not a number.
		/// </summary>
		public static List<IExecution> Damage(Duel duel, Dictionary<string, string> parameters, List<TargetInfo> targets,
			int attackerId) {
			var executions = new List<IExecution>();
			var damage = int.Parse(parameters["Damage"]);
			executions.AddRange(TriggerHelper.ProcessDamage(duel, attackerId, targets, damage));
			return executions;
		}

		/// <summary>
		/// Splits the targets by owner. Targets on side pno lose "Damage" HP through
		/// ProcessDecreaseHp, which takes no attacker id. All other targets take OpponentDamage as
		/// attack damage from attackerId.
		/// </summary>
		public static List<IExecution> HelaAction(Duel duel, PlayerNo pno, Dictionary<string, string> parameters,
			List<TargetInfo> targets, int attackerId) {
			var executions = new List<IExecution>();
			var damage = int.Parse(parameters["Damage"]);
			var opDamage = int.Parse(parameters[ParamType.OpponentDamage.ToString()]);
			// Each target goes to the helper in its own one-element list, so the executions follow
			// the order of the targets.
			foreach (var targetInfo in targets) {
				if (targetInfo.PlayerNo == pno) {
					executions.AddRange(TriggerHelper.ProcessDecreaseHp(duel, new List<TargetInfo> {targetInfo}, damage));
				} else {
					executions.AddRange(TriggerHelper.ProcessDamage(duel, attackerId, new List<TargetInfo> {targetInfo},
						opDamage));
				}
			}

			return executions;
		}

		/// <summary>
		/// 条件を付与します．
		/// 定義済みトリガーアクションのため，
		/// targetsはスロット(1つのみ)になる予定.
		/// </summary>
		/// <param name="duel">対戦情報</param>
		/// <param name="targets">アクション実行対象</param>
		/// <param name="sourceId">トリガーソース</param>
		/// <param name="parameters">パラメータ</param>
		public static List<IExecution> Condition(Duel duel, List<TargetInfo> targets, int sourceId,
			Dictionary<string, string> parameters) {
			var executions = new List<IExecution>();
			foreach (var targetInfo in targets) {
				// Only character targets can carry a condition, so targets with no character are
				// skipped.
				if (targetInfo.CharacterId == null) {
					continue;
				}

				// The id is reserved and RegisterConditionId is emitted before the factory runs.
				// If the factory returns null, the registered id is left with no condition
				// attached.
				var conditionId = duel.GetNextConditionId();
				executions.Add(new RegisterConditionId(conditionId));
				var condition = ConditionFactory.Create(duel, sourceId, conditionId, targetInfo, parameters);
				if (condition != null) {
					executions.AddRange(
						ConditionFactory.CreateSetConditionExecution(duel, (int) targetInfo.CharacterId, condition));
				}
			}

			return executions;
		}

		/// <summary>
		/// Gives each target character a ProcessTurnCondition stamped with a turn number, with no
		/// parameters read.
		/// </summary>
		public static List<IExecution> EveryTurnStartCondition(Duel duel, List<TargetInfo> targets, int sourceId) {
			var executions = new List<IExecution>();
			foreach (var targetInfo in targets) {
				if (targetInfo.CharacterId == null) {
					continue;
				}

				var conditionId = duel.GetNextConditionId();
				executions.Add(new RegisterConditionId(conditionId));
				var turn = duel.Turn;
				// If it is not the controller's side's turn, the stamped turn is one less.
				// Example: Turn is 5 and TurnSide is the other side, so the condition is built
				// with 4.
				if (duel.TurnSide != duel.FindCardDesc((int)targetInfo.CharacterId).Controller) {
					turn--;
				}
				var condition = new ProcessTurnCondition(sourceId, conditionId, turn);
				executions.AddRange(
					ConditionFactory.CreateSetConditionExecution(duel, (int) targetInfo.CharacterId, condition));
			}

			return executions;
		}

		public static List<IExecution> AreaCondition(Duel duel, List<TargetInfo> targets, int sourceId,
			Dictionary<string, string> parameters) {
			var executions = new List<IExecution>();
			// Unlike Condition, targets are not filtered by CharacterId. Every target takes a
			// condition id, and the factory receives the whole TargetInfo.
			foreach (var targetInfo in targets) {
				var conditionId = duel.GetNextConditionId();
				executions.Add(new RegisterConditionId(conditionId));
				var condition = AreaConditionFactory.Create(duel, sourceId, conditionId, targetInfo, parameters);
				if (condition != null) {
					executions.AddRange(AreaConditionFactory.CreateSetConditionExecution(duel, condition));
				}
			}

			return executions;
		}

		public static List<IExecution> SlotCondition(Duel duel, List<TargetInfo> targets, int sourceId,
			Dictionary<string, string> parameters) {
			var executions = new List<IExecution>();
			foreach (var targetInfo in targets) {
				// Only slot targets count. The factory is not given targetInfo, so every slot gets
				// a condition built from the same parameters.
				if (targetInfo.SlotEnum == null) {
					continue;
				}

				var conditionId = duel.GetNextConditionId();
				executions.Add(new RegisterConditionId(conditionId));
				var condition = SlotConditionFactory.Create(duel, sourceId, conditionId, parameters);
				if (condition != null) {
					executions.AddRange(SlotConditionFactory.CreateSetSlotConditionExecution(duel,
						(SlotEnum) targetInfo.SlotEnum, condition));
				}
			}

			return executions;
		}

		/// <summary>
		/// トークンリクルートを行う
		/// </summary>
		public static List<IExecution> TokenRecruit(Duel duel, int sourceId, Dictionary<string, string> parameters,
			List<TargetInfo> targets, PlayerNo pno) {
			var executions = new List<IExecution>();
			// TokenName may list several names joined by '/'. One name is drawn once and used for
			// every target. Example: "A/B" gives Next(0, 2), which is 0 or 1.
			var names = parameters[ParamType.TokenName.ToString()].Split('/').ToList();
			var card = names[RANDOM.Next(0, names.Count)];
			// BaseAttack and BaseHp are optional. When absent they stay null and the helper gets
			// null.
			int? baseAttack = null;
			if (parameters.ContainsKey(ParamType.BaseAttack.ToString())) {
				baseAttack = int.Parse(parameters[ParamType.BaseAttack.ToString()]);
			}

			int? baseHp = null;
			if (parameters.ContainsKey(ParamType.BaseHp.ToString())) {
				baseHp = int.Parse(parameters[ParamType.BaseHp.ToString()]);
			}
            // 召喚するトークンのレベルを決める
            // 可変コスト対応版
            CardDesc source = duel.FindCardDesc(sourceId);
            // The token level comes from the source card's Level. If the source card can't be
            // found, level 1 is used.
            var level = source == null ? 1 : source.Level;
            foreach (var targetInfo in targets) {
				var ex = TriggerHelper.RecruitTokenCharacters(duel, pno, targetInfo, card, baseAttack, baseHp, level,
					false);
				executions.AddRange(ex);
			}

			return executions;
		}

		public static List<IExecution> GetRandomCardFromUsedPile(Duel duel, List<TargetInfo> targets) {
			var executions = new List<IExecution>();
			// Each target player takes exactly one card, because c is reset per target and count
			// is fixed at 1.
			var count = 1;

			foreach (var targetInfo in targets) {
				var c = 0;
				var player = duel.GetPlayer(targetInfo.PlayerNo);
				// Picks are drawn from the list returned by Clone. Removing each pick from it
				// stops the same id being drawn twice. The real zone change happens only through
				// RemoveUsedZoneCard and AddHandCard, and a target with an empty used pile adds
				// nothing.
				var usedPile = player.GetUsedZone().Clone(player.GetDeck(), player.GetTokenCardList());
                while (usedPile.Count > 0 && count > c) {
					var randomIndex = RANDOM.Next(usedPile.Count);
					var cardId = usedPile[randomIndex];
					executions.Add(new RemoveUsedZoneCard(targetInfo.PlayerNo, cardId));
					executions.Add(new AddHandCard(targetInfo.PlayerNo, cardId));
					c++;
					usedPile.RemoveAt(randomIndex);
				}
			}

			return executions;
		}

		public static List<IExecution> PlayerCondition(Duel duel, List<TargetInfo> targets, string name, int id,
			Dictionary<string, string> parameters) {
			var executions = new List<IExecution>();
			foreach (var targetInfo in targets) {
				var conditionId = duel.GetNextConditionId();
				executions.Add(new RegisterConditionId(conditionId));
				// The id argument is passed as the condition's source, and the condition is set on
				// the target's player rather than on a character.
				var condition = PlayerConditionFactory.Create(duel, id, conditionId, targetInfo, parameters);
				if (condition != null) {
					executions.AddRange(
						PlayerConditionFactory.CreateSetConditionExecution(duel, targetInfo.PlayerNo, condition));
				}
			}

			return executions;
		}


		/// <summary>
		/// ドロートリガー
		/// countの枚数分ドロー
		/// </summary>
		public static List<IExecution> DrawHandCard(Duel duel, Dictionary<string, string> parameters,
			List<TargetInfo> targets) {
			var executions = new List<IExecution>();
			foreach (var targetInfo in targets) {
				var pno = targetInfo.PlayerNo;
				// The count is the same for every target. Each target player's draw is built by
				// TriggerHelper.DrawHandCard.
				var count = int.Parse(parameters[ParamType.Count.ToString()]);
				executions.AddRange(TriggerHelper.DrawHandCard(duel, pno, count));
			}

			return executions;
		}

		/// <summary>
		/// 手札削除トリガー
		/// countの枚数をランダムに削除する
		/// </summary>
		public static List<IExecution> RemoveHandCard(Duel duel, Dictionary<string, string> parameters,
			List<TargetInfo> targets) {
			var executions = new List<IExecution>();
			foreach (var targetInfo in targets) {
				var pno = targetInfo.PlayerNo;
				// Each target player loses Count cards from hand, as chosen by
				// TriggerHelper.RemoveHandCard.
				var count = int.Parse(parameters[ParamType.Count.ToString()]);
				executions.AddRange(TriggerHelper.RemoveHandCard(duel, pno, count));
			}

			return executions;
		}

		public static List<IExecution> RemoveHandActionCardsAndDraw(Duel duel, List<TargetInfo> targets) {
			var executions = new List<IExecution>();
			// The hand is read from a clone, and the clone is also given to
			// CreateReplaceCardExecutions.
			var prevDuel = duel.Clone() as Duel;
			foreach (var targetInfo in targets) {
				var pno = targetInfo.PlayerNo;
				var player = prevDuel.GetPlayer(pno);
				var hand = player.GetHand();
				var handList = hand.CardIdList;
				var removeCards = new List<int>();
				foreach (var handCardId in handList) {
					var cardDesc = hand.FindCardById(handCardId);
					var cardData = prevDuel.CardFactory.GetCardData(cardDesc);
					// Only cards whose data has cardType EventCard are picked. Example: a hand of
					// 5 with 2 event cards gives a replace call with count 2 for those two ids.
					if (cardData.cardType == CardType.EventCard) {
						removeCards.Add(handCardId);
					}
				}

				// A target player with no event cards in hand adds nothing.
				if (removeCards.Count > 0) {
					executions.AddRange(DuelCalculator.CreateReplaceCardExecutions(prevDuel, pno, removeCards.Count,
						removeCards));
				}
			}

			return executions;
		}

		public static List<IExecution> RemoveHandCardsAndDraw(Duel duel, List<TargetInfo> targets) {
			var executions = new List<IExecution>();
			var prevDuel = duel.Clone() as Duel;
			foreach (var targetInfo in targets) {
				var pno = targetInfo.PlayerNo;
				var player = prevDuel.GetPlayer(pno);
				var hand = player.GetHand();
				var handList = hand.CardIdList;
				// An empty hand is skipped, which also keeps RANDOM.Next(0, 0) from being reached.
				if (handList.Count == 0) {
					continue;
				}

				var removeCards = new List<int>();
				// One card in hand is picked at random and replaced by one card.
				var randomIndex = RANDOM.Next(0, handList.Count);
				removeCards.Add(handList[randomIndex]);

				if (removeCards.Count > 0) {
					executions.AddRange(DuelCalculator.CreateReplaceCardExecutions(prevDuel, pno, removeCards.Count,
						removeCards));
				}
			}

			return executions;
		}

		public static List<IExecution> SplashDamage(Duel duel, Dictionary<string, string> parameters,
			List<TargetInfo> targets, int attackerId) {
			var executions = new List<IExecution>();
			// Both Damage and SplashDamage must be present. How the splash amount reaches other
			// slots is left to ProcessSplashDamage.
			var damage = int.Parse(parameters[ParamType.Damage.ToString()]);
			var splashDamage = int.Parse(parameters[ParamType.SplashDamage.ToString()]);
			executions.AddRange(TriggerHelper.ProcessSplashDamage(duel, attackerId, targets, damage, splashDamage));
			return executions;
		}

		public static List<IExecution> SplashRandomDamageEach(Duel duel, Dictionary<string, string> parameters,
			List<TargetInfo> targets, int id) {
			var executions = new List<IExecution>();
			// All four bounds are required, and ProcessRandomSplashDamage draws the values from
			// them.
			var minDamage = int.Parse(parameters[ParamType.RandomMinDamage.ToString()]);
			var maxDamage = int.Parse(parameters[ParamType.RandomMaxDamage.ToString()]);
			var minSplashDamage = int.Parse(parameters[ParamType.SplashRandomMinDamage.ToString()]);
			var maxSplashDamage = int.Parse(parameters[ParamType.SplashRandomMaxDamage.ToString()]);
			executions.AddRange(TriggerHelper.ProcessRandomSplashDamage(duel, id, targets, minDamage, maxDamage,
				minSplashDamage, maxSplashDamage));
			return executions;
		}

		public static List<IExecution> RandomDamageEach(Duel duel, Dictionary<string, string> parameters,
			List<TargetInfo> targets, int id) {
			var executions = new List<IExecution>();
			// Both bounds are required and are passed to ProcessRandomDamage unchanged, along with
			// the source id.
			var minDamage = int.Parse(parameters[ParamType.RandomMinDamage.ToString()]);
			var maxDamage = int.Parse(parameters[ParamType.RandomMaxDamage.ToString()]);
			executions.AddRange(TriggerHelper.ProcessRandomDamage(duel, id, targets, minDamage, maxDamage));
			return executions;
		}

		public static List<IExecution> RemoveAllAttackEnhance(Duel duel, List<TargetInfo> targets, int id) {
			var executions = new List<IExecution>();
			foreach (var targetInfo in targets) {
				// CharacterId must be set, since it is cast straight to int. A character that is
				// not on the battlefield is skipped.
				var character = duel.Battlefield.FindCharacter((int) targetInfo.CharacterId);
				if (character == null) {
					continue;
				}

				// Sets current attack back to BaseAttack, which drops any attack gained above the
				// base.
				executions.Add(new SetCharacterAtk(character.CardId, character.BaseAttack));
			}

			return executions;
		}

		public static List<IExecution> SwapSlot(Duel duel, List<TargetInfo> targets, int id) {
			var executions = new List<IExecution>();
			// The slot that holds card id becomes the center. If no slot holds it, no swaps are
			// made.
			var center = duel.Battlefield.FindSlot(id);
			if (center != null) {
				foreach (var targetInfo in targets) {
					// Every target slot is swapped with the center. Each swap is built against the
					// same unchanged duel.
					executions.AddRange(DuelCalculator.CreateSwapExecutions(duel, center.SlotEnum,
						(SlotEnum) targetInfo.SlotEnum));
				}
			}

			return executions;
		}

		public static List<IExecution> SwapTwoSlot(Duel duel, List<TargetInfo> targets) {
			var executions = new List<IExecution>();
			// Builds a swap only when there are exactly two targets. Any other count gives an
			// empty list.
			if (targets.Count == 2) {
				executions.AddRange(DuelCalculator.CreateSwapExecutions(duel, (SlotEnum) targets[0].SlotEnum,
					(SlotEnum) targets[1].SlotEnum));
			}

			return executions;
		}

		public static List<IExecution> SwapSlotEachother(Duel duel, List<TargetInfo> targets) {
			var executions = new List<IExecution>();
			var prevDuel = duel.Clone() as Duel;
			// One target is picked at random as the mover. Its character is then swapped with each
			// other target in turn.
			var randomIndex = RANDOM.Next(0, targets.Count);
			for (var i = 0; i < targets.Count; ++i) {
				if (randomIndex != i) {
					var execList = DuelCalculator.CreateSwapExecutions(prevDuel, (SlotEnum) targets[randomIndex].SlotEnum,
						(SlotEnum) targets[i].SlotEnum);
					executions.AddRange(execList);
					foreach (var execution in execList) {
						// Each swap is applied to the clone, so the next swap is computed on the
						// updated board.
						execution.Execute(prevDuel);
					}
					// The list entries are swapped as well, so targets[randomIndex] always names
					// the slot the mover now holds. Example: with [A, B, C] and index 0, A's
					// character ends in C, B's in A and C's in B. The caller's list is left
					// reordered.
					var temp = targets[i];
					targets[i] = targets[randomIndex];
					targets[randomIndex] = temp;
				}
			}

			return executions;
		}

		public static List<IExecution> SwapSlotEachotherAndRandomDamageEach(Duel duel, int sourceId,
			ref List<TargetInfo> targets, Dictionary<string, string> parameters) {
			var executions = new List<IExecution>();
			var prevDuel = duel.Clone() as Duel;
			// Damage is built on the clone before any swap is applied, so it targets the
			// characters at their old positions.
			executions.AddRange(RandomDamageEach(prevDuel, parameters, targets, sourceId));
			var randomIndex = RANDOM.Next(0, targets.Count);
			// The swaps work as in SwapSlotEachother: the clone is updated after each swap and the
			// targets list passed by ref is reordered in place.
			for (var i = 0; i < targets.Count; ++i) {
				if (randomIndex != i) {
					var temp = targets[i];
					var execList = DuelCalculator.CreateSwapExecutions(prevDuel, (SlotEnum) targets[randomIndex].SlotEnum,
						(SlotEnum) targets[i].SlotEnum);
					executions.AddRange(execList);
					foreach (var execution in execList) {
						execution.Execute(prevDuel);
					}

					targets[i] = targets[randomIndex];
					targets[randomIndex] = temp;
				}
			}

			return executions;
		}

		public static List<IExecution> DamageNoKnockOut(Duel duel, Dictionary<string, string> parameters,
			List<TargetInfo> targets, int id) {
			var executions = new List<IExecution>();
			var damage = int.Parse(parameters[ParamType.Damage.ToString()]);
			// The damage goes through ProcessDecreaseHp with no attacker id, unlike Damage, which
			// uses ProcessDamage.
			executions.AddRange(TriggerHelper.ProcessDecreaseHp(duel, targets, damage));
			return executions;
		}

		public static List<IExecution> MoveTowardSelectedSlot(Duel duel, List<TargetInfo> targets,
			TriggerData trigger) {
			var executions = new List<IExecution>();
			// The first target's slot is the center. With no targets, or a first target that has
			// no slot, nothing moves.
			if (targets.Count == 0 || targets[0].SlotEnum == null) {
				return executions;
			}

			var center = duel.Battlefield.GetSlot((SlotEnum) targets[0].SlotEnum);
			var slotDistanceList = DuelCalculator.GetSlotDistancePairs(duel, center);
			// Only occupied slots take part. Their distance pairs come from GetSlotDistancePairs.
			var validTargets = slotDistanceList.Where(slotDistancePair => slotDistancePair.Slot.GetCharacter() != null)
				.ToList();
			if (validTargets.Count <= 0) {
				return executions;
			}
			// The list is reordered in place before the pass, and that order decides which
			// character claims a free slot first.
			TriggerHelper.RandomShuffleSameDistance(validTargets);
			var centerLane = center.GetLane();
			var centerLine = center.GetLine();
			for (var i = 0; i < validTargets.Count; i++) {
				var source = validTargets[i];
				// Characters in slots flagged DisableMoveFrom stay put.
				if (source.Slot.Flags.Contains(SlotFlag.DisableMoveFrom)) {
					continue;
				}

				var sourceLane = source.Slot.GetLane();
				var sourceLine = source.Slot.GetLine();
				var candidateSlot = new List<Slot>();

				if (sourceLane != centerLane) {
					// Steps one lane toward the center. Since sourceLane differs from centerLane
					// here, the step is down when the center's lane is lower and up otherwise.
					// Example: center lane 1 and source lane 3 give lane 2.
					var opposite = centerLane - sourceLane <= 0 ? sourceLane - 1 : sourceLane + 1;
					var lane = Slot.GetSlotEnum(sourceLine, opposite);
					var oppositeSlot = duel.Battlefield.GetSlot(lane);
					if (TriggerHelper.CanMoveTo(validTargets, oppositeSlot)) {
						candidateSlot.Add(oppositeSlot);
					}
				}

				if (sourceLine != centerLine) {
					// Same rule for lines. A character off-center in both lane and line can have
					// up to two candidate slots.
					var opposite = centerLine - sourceLine <= 0 ? sourceLine - 1 : sourceLine + 1;
					var line = Slot.GetSlotEnum(opposite, sourceLane);
					var oppositeSlot = duel.Battlefield.GetSlot(line);
					if (TriggerHelper.CanMoveTo(validTargets, oppositeSlot)) {
						candidateSlot.Add(oppositeSlot);
					}
				}

				if (candidateSlot.Count > 0) {
					// When both a lane move and a line move are possible, one is picked at random.
					var target = RANDOM.Next(0, candidateSlot.Count);
					executions.AddRange(DuelCalculator.CreateMoveExecutions(duel, source.Slot.SlotEnum,
						candidateSlot[target].SlotEnum, false));
					// The entry now points at the new slot, so later CanMoveTo checks, which
					// receive validTargets, see the character where it moved to. The move
					// executions themselves are all built against the unchanged duel.
					validTargets[i] = new SlotDistancePair(center, candidateSlot[target]);
				}
			}

			return executions;
		}

		public static List<IExecution> SwapController(Duel duel, List<TargetInfo> targets, int id,
			Dictionary<string, string> parameters) {
			var executions = new List<IExecution>();

			// Duration is optional and stays null when absent.
			int? duration = null;
			if (parameters.ContainsKey(ParamType.Duration.ToString())) {
				duration = int.Parse(parameters[ParamType.Duration.ToString()]);
			}

			foreach (var targetInfo in targets) {
				if (targetInfo.CharacterId == null) {
					continue;
				}

				var oppositeCharacter = duel.FindCardDesc((int) targetInfo.CharacterId);
				// The new controller is the opposite of the card's current Controller.
				var controller = oppositeCharacter.Controller.GetOppositePlayerNo();
				var conditionId = duel.GetNextConditionId();
				executions.Add(new RegisterConditionId(conditionId));
				var control = new ControlCondition(id, conditionId, duration, controller);
				var character = duel.Battlefield.FindCharacter((int) targetInfo.CharacterId);
				var list = character.GetConditionList();
				// Every ControlCondition already on the character gets a removal execution before
				// the new one is set. After the list runs, the new ControlCondition is the only
				// one of its type left.
				foreach (var condition in list) {
					if (condition is ControlCondition) {
						executions.AddRange(ConditionFactory.CreateRemoveConditionExecution(duel,
							(int) targetInfo.CharacterId, condition));
					}
				}

				executions.AddRange(
					ConditionFactory.CreateSetConditionExecution(duel, (int) targetInfo.CharacterId, control));
			}

			return executions;
		}

		public static List<IExecution> SetCharacterHpByRatio(Duel duel, List<TargetInfo> targets,
			Dictionary<string, string> parameters) {
			var executions = new List<IExecution>();
			// HpRatio is parsed as an integer. How the ratio is applied to HP is left to
			// SetCharacterCurrentHpByRatio.
			var ratio = int.Parse(parameters[ParamType.HpRatio.ToString()]);

			foreach (var targetInfo in targets) {
				// CharacterId is cast without a null check, so every target must be a character.
				executions.AddRange(TriggerHelper.SetCharacterCurrentHpByRatio(duel, (int) targetInfo.CharacterId, ratio));
			}

			return executions;
		}
	}
}
