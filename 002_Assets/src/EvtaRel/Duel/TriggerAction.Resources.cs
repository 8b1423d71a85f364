/*
 * Trigger action handlers that turn a card ability into a list of IExecution steps, built from the
 * duel state, a target list and string parameters keyed by ParamType names. Numeric parameters are
 * read with int.Parse, so a missing key throws KeyNotFoundException and a non-numeric value throws
 * FormatException before any step is produced. Most handlers only read the duel and return steps
 * for the caller to apply. Two handlers work on a cloned duel and run each step on it as they go,
 * so later steps see earlier ones. Several handlers also rewrite the caller's target list, so code
 * that runs after them sees the targets they picked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvtaRel.Data;
using EvtaRel.Duel.Execution;
using Melvezo;
using UnityEngine;

namespace EvtaRel.Duel
{
	public static partial class TriggerAction
	{
		/// <summary>
		/// Each target rolls on its own against TargetProbability. On success, up to Count
		/// resources move from that target's player to the opposite player, capped by what the
		/// player holds. For example, Count 3 with 2 held moves 2. A player holding nothing is
		/// skipped.
		/// </summary>
		public static List<IExecution> StealPlayerResourceUsingProbability(Duel duel, List<TargetInfo> targets, Dictionary<string, string> parameters, int id)
		{
			var executions = new List<IExecution>();
			foreach (var target in targets)
			{
				// This is parsed again on every pass, so a missing key throws on the first target
				// even when the list has only one.
				int probability = int.Parse(parameters[ParamType.TargetProbability.ToString()]);
				if (DuelCalculator.CalculateRandomByProbability(probability))
				{
					Player player = duel.GetPlayer(target.PlayerNo);
					if (player.ResourceCount >= 1)
					{
						int count = int.Parse(parameters[ParamType.Count.ToString()]);
						count = Math.Min(count, player.ResourceCount);
						var oppositePlayerNo = target.PlayerNo.GetOppositePlayerNo();
						// The loss and the gain use the same capped count, so the two players'
						// combined resources stay the same.
						executions.AddRange(TriggerHelper.ProcessAddPlayerResource(duel, target.PlayerNo, -count, id));
						executions.AddRange(TriggerHelper.ProcessAddPlayerResource(duel, oppositePlayerNo, count, id));
					}
				}
			}
			return executions;
		}

		/// <summary>
		/// Returns a single SetCharacterFlag step for BattleLineWin only when the battle-line
		/// attack check passes and the opponent lacks CanNotDefeat. Otherwise it returns an empty
		/// list.
		/// </summary>
		public static List<IExecution> SquirrelGirlAction(Duel duel, PlayerNo pno, int id)
		{
			var executions = new List<IExecution>();
			var result = DuelCalculator.IsBattleLineAttackContainsTargetCharacter(duel, pno, id, true, true, true);
			if (result)
			{
				// 배틀라인 on & 배틀라인으로 공격
				var opponent = duel.GetPlayer(pno.GetOppositePlayerNo());
				if (!opponent.HasFlag(PlayerFlag.CanNotDefeat))
				{
					executions.Add(new SetCharacterFlag(id, CharacterFlag.BattleLineWin, true));
				}
			}
			return executions;
		}

		/// <summary>
		/// After a slot change, this clears the character flag named by the CharacterFlag parameter
		/// once the battle-line attack check no longer holds. The flag is kept while the check
		/// still passes, and nothing happens if the flag is not set.
		/// </summary>
		public static List<IExecution> SlotChangedAfterBattleLineTrigger(Duel duel, PlayerNo pno, int id, Dictionary<string, string> parameters)
		{
			var executions = new List<IExecution>();

			// The result is used without a null check, so id must name a character on the
			// battlefield.
			var character = duel.Battlefield.FindCharacter(id);
			var flag = EnumEx.Parse<CharacterFlag>(parameters[ParamType.CharacterFlag.ToString()], false);
			if (character.HasFlag(flag))
			{
				var result = DuelCalculator.IsBattleLineAttackContainsTargetCharacter(duel, pno, id, true, true, true);
				if (!result)
				{
					executions.Add(new SetCharacterFlag(id, flag, false));
				}
			}
			return executions;
		}

		// 다스베이더 배틀라인으로 공격 성공하면 한다.
		public static List<IExecution> BattleLineAttackWinInBattleLine(Duel duel, PlayerNo pno, int id)
		{
			// This needs three things to hold: the battle-line check passes, the character already
			// carries BattleLineWin (set by an earlier trigger such as the one above), and the
			// opponent lacks CanNotDefeat. Only then does it emit a player flag and record this
			// character's name as the required last battle-line attacker.
			var executions = new List<IExecution>();
			var result = DuelCalculator.IsBattleLineAttackContainsTargetCharacter(duel, pno, id, true, true, true);
			if (result)
			{
				var character = duel.Battlefield.FindCharacter(id);
				var opponent = duel.GetPlayer(pno.GetOppositePlayerNo());
				if (character.HasFlag(CharacterFlag.BattleLineWin) && !opponent.HasFlag(PlayerFlag.CanNotDefeat))
				{
					executions.Add(new SetPlayerFlag(pno, PlayerFlag.BattleLineWin, -1));
					executions.Add(new SetMustLastBattleLineAttackCharacter(character.Name));
				}
			}
			return executions;
		}

		/// <summary>
		/// 대상 플레이어들에게 자원 파밍하기
		/// </summary>
		public static List<IExecution> AddPlayerResource(Duel duel, List<TargetInfo> targets, Dictionary<string, string> parameters, int id)
		{
			var executions = new List<IExecution>();
			// Count is parsed once and the same amount goes to every target's player. A negative
			// Count is passed through unchanged.
			int count = int.Parse(parameters[ParamType.Count.ToString()]);
			foreach (var t in targets)
			{
				executions.AddRange(TriggerHelper.ProcessAddPlayerResource(duel, t.PlayerNo, count, id));
			}
			return executions;
		}

		/// <summary>
		/// Picks one random resource slot around the character, destroys that slot's resource, and
		/// buffs the character by HpEnhance and AttackEnhance. targets is passed by ref and
		/// replaced with the chosen slot, so the caller learns which slot was hit. With no
		/// surrounding resource slot, targets is left as it was and the list is empty.
		/// </summary>
		public static List<IExecution> CaptainAmericaSecretEmpireAction(Duel duel, ref List<TargetInfo> targets, Dictionary<string, string> parameters, int id, PlayerNo pno)
		{
			List<IExecution> executions = new List<IExecution>();

			int hpEnhance = int.Parse(parameters[ParamType.HpEnhance.ToString()]);
			int attackEnhance = int.Parse(parameters[ParamType.AttackEnhance.ToString()]);

			var slotList = duel.Battlefield.FindSurroundResourceSlots(id);
			if (slotList.Count > 0)
			{
				// The upper bound of Next is exclusive, so the index falls in 0 to Count-1.
				var index = RANDOM.Next(0, slotList.Count);
				Slot slot = slotList[index];
				targets.Clear();
				targets.Add(new TargetInfo(slot));
				executions.AddRange(TriggerHelper.ProcessDestroySlotResource(duel, slot.SlotEnum));
				executions.AddRange(DuelCalculator.CreateHpEnhanceExecutions(duel, id, hpEnhance, false));
				executions.AddRange(DuelCalculator.CreateAttackEnhanceExecutions(duel, id, attackEnhance, false));
				executions.Add(new EnhanceAttackAndHpExecution(id, attackEnhance, hpEnhance));
			}
			return executions;
		}

		public static List<IExecution> MoonGirlAction(Duel duel, List<TargetInfo> targets, Dictionary<string, string> parameters, PlayerNo pno, int id)
		{
			List<IExecution> executions = new List<IExecution>();

			// The incoming targets are discarded. If no character of pno matches the name check
			// below, targets ends up empty.
			targets.Clear();
			var playerSlots = duel.Battlefield.GetCharacterSlots(pno);
			foreach (var slot in playerSlots)
			{
				var character = slot.GetCharacter();
				if (character.Name.Contains("DevilDinosaur"))
				{
					// Setting ProcessEtb on each match marks that character so its entry ability
					// is processed again. The character is also added to targets.
					executions.Add(new SetCharacterFlag(character.CardId, CharacterFlag.ProcessEtb, true));
					TargetInfo targetInfo = new TargetInfo(character.Controller, slot.SlotEnum, character.CardId, character.Name);
					targets.Add(targetInfo);
				}
			}
			return executions;
		}

		/// <summary>
		/// 나이트 몽스터 : 모든 캐릭터의 고유능력 한번 더 처리하기
		/// </summary>
		public static List<IExecution> ProcessEtbAgain(Duel duel, List<TargetInfo> targets, Dictionary<string, string> parameters, PlayerNo pno, int id)
		{
			List<IExecution> executions = new List<IExecution>();
			// Targets whose own trigger data contain ProcessEtbAgain are not flagged, so a
			// character carrying this same action does not re-run itself. A name with no trigger
			// data (null) is treated as not having the action and is flagged.
			foreach (var target in targets)
			{
				var datas = duel.TriggerTable.GetTriggerDatas(target.TargetName);
				bool alreadyTrigger = false;
				if (datas != null)
				{
					alreadyTrigger = datas.Find(t => t.Action == ActionType.ProcessEtbAgain) != null;
				}
				if (!alreadyTrigger)
				{
					// CharacterId.Value throws if a target has no character id, so every target
					// must be a character target.
					executions.Add(new SetCharacterFlag(target.CharacterId.Value, CharacterFlag.ProcessEtb, true));
				}
			}
			return executions;
		}

		/// <summary>
		/// 엔진이 지는 캐릭터 스탯만큼 내 엔진을 파워업 시킨다.
		/// </summary>
		public static List<IExecution> VenomSecretWarsAction(Duel duel, List<TargetInfo> targets, Dictionary<string, string> parameters, int id)
		{
			List<IExecution> executions = new List<IExecution>();

			// This character must have a non-null EngageResult. Its CardID names the losing
			// character, whose current attack is added to targets[0], so targets must hold at
			// least one entry.
			var character = duel.Battlefield.FindCharacter(id);
			var result = character.EngageResult;
			var loseCharacter = duel.Battlefield.FindCharacter(result.CardID);
			int attack = loseCharacter.GetAttack();
			executions.AddRange(TriggerHelper.ProcessEnhanceAttack(duel, targets[0], id, attack));

			// Trigger Disable
			var slot = duel.Battlefield.FindSlot(loseCharacter.CardId);
			TargetInfo targetInfo = new TargetInfo(loseCharacter.Controller, slot.SlotEnum, loseCharacter.CardId, loseCharacter.Name);
			// The loser's triggers are removed by building a target from its current slot. The
			// same TargetInfo is then appended to targets so later processing of this list
			// includes the loser.
			executions.AddRange(RemoveCharacterTrigger(duel, id, new List<TargetInfo>() { targetInfo }));
			targets.Add(targetInfo);

			return executions;
		}
		
		public static List<IExecution> ReleasePymParticleGrowthAction(Duel duel, List<TargetInfo> targets, Dictionary<string, string> parameters, int id)
		{
			List<IExecution> executions = new List<IExecution>();

			// The HpEnhance parameter is read as an amount to move out of targets[0]: it is taken
			// as HP from that character and dealt as damage to the remaining targets.
			int selfHpPanelty = int.Parse(parameters[ParamType.HpEnhance.ToString()]);
			int characterId = targets[0].CharacterId.Value;
			Character targetCharacter = duel.Battlefield.FindCharacter(characterId);
			SlotEnum slotEnum = (SlotEnum)targets[0].SlotEnum;
			// Capping at hp-1 always leaves the first target at 1 HP or more. For example, HP 5
			// with a parameter of 3 gives 3, HP 2 gives 1, and HP 1 gives 0.
			int damageValue = Math.Min(targetCharacter.GetHp() - 1, selfHpPanelty);
			executions.AddRange(DuelCalculator.CreateHpEnhanceExecutions(duel, characterId, -damageValue, true));
			// The first target is taken out so ProcessDamage hits only the others. It is then
			// re-inserted at index 0 with the slot captured above, keeping the caller's list in
			// its original order.
			targets.RemoveAt(0);
			executions.AddRange(TriggerHelper.ProcessDamage(duel, id, targets, damageValue));
			targets.Insert(0, new TargetInfo(targetCharacter.Controller, slotEnum, targetCharacter.CardId, targetCharacter.Name));
			return executions;
		}

		/// <summary>
		/// 상대 손패의 이벤트 카드를 버리고 버린 개수만큼 대상의 능력치를 강화시킴
		/// </summary>
		public static List<IExecution> BlackWidowsEspionageAction(Duel duel, List<TargetInfo> targets, Dictionary<string, string> parameters, PlayerNo pno)
		{
			// Every event card in the opponent's hand is discarded in a single DiscardCard step,
			// and the per-card enhancements are multiplied by the number discarded. For example, 2
			// event cards with HpEnhance 1 and AttackEnhance 2 give +2 HP and +4 attack to each
			// target. With no event cards, nothing is emitted.
			List<IExecution> executions = new List<IExecution>();

			var opponentPlayerNo = pno.GetOppositePlayerNo();
			var opponentPlayer = duel.GetPlayer(opponentPlayerNo);
			var hand = opponentPlayer.GetHand();
			var cardIds = hand.CardIdList;
			List<int> discardCardIds = new List<int>();
			foreach (var cardId in cardIds)
			{
				var cardDesc = hand.FindCardById(cardId);
				var cardData = duel.CardFactory.GetCardData(cardDesc);
				if (cardData.cardType == CardType.EventCard)
				{
					discardCardIds.Add(cardId);
				}
			}
			if (discardCardIds.Count != 0)
			{
				executions.Add(new DiscardCard(opponentPlayerNo, discardCardIds, false));
				int hpEnhancement = int.Parse(parameters[ParamType.HpEnhance.ToString()]) * discardCardIds.Count;
				int attackEnhancement = int.Parse(parameters[ParamType.AttackEnhance.ToString()]) * discardCardIds.Count;
				foreach (var target in targets)
				{
					executions.AddRange(TriggerHelper.ProcessEnhanceAttackAndHp(duel, target, attackEnhancement, hpEnhancement));
				}
			}

			return executions;
		}


		/// <summary>
		/// 중독. 트리거 카드(로그, 테스트.)
		/// </summary>
		public static List<IExecution> Poison(Duel duel, int id, List<TargetInfo> targets)
		{
			List<IExecution> executions = new List<IExecution>();

			// This character's EngageResult must be non-null. The targets are knocked out whenever
			// the recorded damage is nonzero, and an engagement that dealt zero damage does
			// nothing.
			var character = duel.Battlefield.FindCharacter(id);
			var combatResult = character.EngageResult;
			if (combatResult.Damage != 0)
			{
				executions.AddRange(KnockOut(duel, targets, id, AttackedType.Trigger));
			}
			return executions;
		}

		public static List<IExecution> AddPlayerResourceRandomCount(Duel duel, List<TargetInfo> targets, Dictionary<string, string> parameters, int id)
		{
			List<IExecution> executions = new List<IExecution>();

			var maxCount = int.Parse(parameters[ParamType.MaxCount.ToString()]);
			var minCount = int.Parse(parameters[ParamType.MinCount.ToString()]);
			// Next excludes its upper bound, so adding 1 makes MaxCount reachable. For example,
			// Min 1 and Max 3 give 1, 2 or 3. One roll is shared by all targets. Next throws when
			// MinCount exceeds MaxCount+1.
			var randomCount = RANDOM.Next(minCount, maxCount + 1);
			foreach (var target in targets)
			{
				executions.AddRange(TriggerHelper.ProcessAddPlayerResource(duel, target.PlayerNo, randomCount, id));
			}
			return executions;
		}

		// 인피니티워 리노
		public static List<IExecution> RhinoAction(Duel duel, List<TargetInfo> targets, Dictionary<string, string> parameters, PlayerNo pno, int id)
		{
			List<IExecution> executions = new List<IExecution>();
			// Steps are run on this clone as they are built, so each slot's collection sees the
			// slots already taken. The real duel is changed only when the caller applies the
			// returned list.
			var copiedDuel = duel.Clone() as Duel;
			var character = copiedDuel.Battlefield.FindCharacter(id);
			if (character.GetFlags().ContainsKey(CharacterFlag.AfterIndex))
			{
				//인덱스 슬롯 지정공격은 중간중간 Lock 슬롯에 resource가 있을 수도 있으므로 Lock은 무시한다.
				var startSlotEnum = (SlotEnum)targets[0].SlotEnum;
				var endSlotEnum = copiedDuel.Battlefield.FindSlot(id).SlotEnum;
				var slotEnumList = SlotEnumHelper.GetSlotEnumsStartToEnd(startSlotEnum, endSlotEnum);
				foreach (var slotEnum in slotEnumList)
				{
					List<IExecution> tempExecutions = new List<IExecution>();
					tempExecutions.AddRange(TriggerHelper.ProcessGetSlotResource(copiedDuel, pno, slotEnum));
					foreach (var execution in tempExecutions)
					{
						// Running the steps on the clone before moving to the next slot keeps
						// ProcessGetSlotResource from counting a resource that was already
						// collected.
						execution.Execute(copiedDuel);
					}
					executions.AddRange(tempExecutions);
					if (slotEnum != endSlotEnum)
					{
						executions.AddRange(DuelCalculator.CreateLockSlotExecution(copiedDuel, id, slotEnum));
					}
				}
			}
			else
			{
				// Without AfterIndex, the run goes from the character's slot to its EngageResult
				// slot, collecting from every slot except that end slot and locking none. A null
				// EngageResult yields an empty list.
				if (character.EngageResult != null)
				{
					var startSlot = copiedDuel.Battlefield.FindSlot(id);
					var endSlotEnum = character.EngageResult.SlotEnum;
					var slotEnumList = SlotEnumHelper.GetSlotEnumsStartToEnd(startSlot.SlotEnum, endSlotEnum);
					foreach (var slotEnum in slotEnumList)
					{
						if (slotEnum != endSlotEnum)
						{
							List<IExecution> tempExecutions = new List<IExecution>();
							tempExecutions.AddRange(TriggerHelper.ProcessGetSlotResource(copiedDuel, pno, slotEnum));
							foreach (var execution in tempExecutions)
							{
								execution.Execute(copiedDuel);
							}
							executions.AddRange(tempExecutions);
						}
					}
				}
			}

			return executions;
		}

		// 데드풀 비전
		public static List<IExecution> VisionMove(Duel duel, List<TargetInfo> targets, Dictionary<string, string> parameters, int id)
		{
			// Ignores all inputs and always returns a one-element list holding NoFunction.
			List<IExecution> executions = new List<IExecution>();
			executions.Add(new NoFunction());
			return executions;
		}

		public static List<IExecution> SpeedMove(Duel duel, List<TargetInfo> targets, Dictionary<string, string> parameters, int id)
		{
			// Same as the handler above: always returns a single NoFunction step.
			List<IExecution> executions = new List<IExecution>();
			executions.Add(new NoFunction());
			return executions;
		}

		public static List<IExecution> AbsorbingManAction(Duel duel, int id, List<TargetInfo> targets)
		{
			List<IExecution> executions = new List<IExecution>();
			var character = duel.Battlefield.FindCharacter(id);
			foreach (var target in targets)
			{
				var targetCharacter = duel.Battlefield.FindCharacter(target.CharacterId.Value);
				// Only targets with more current HP than this character count. Each one registers
				// a fresh condition id before the condition that uses it is set.
				if (targetCharacter.GetHp() > character.GetHp())
				{
					var conditionId = duel.GetNextConditionId();
					executions.Add(new RegisterConditionId(conditionId));
					// The gain is the target's HP minus this character's MaxHP. For example,
					// target HP 7 with own MaxHP 4 gives an HpEnhanceCondition of +3.
					var condition = new HpEnhanceCondition(id, conditionId, targetCharacter.GetHp() - character.MaxHP);
					executions.AddRange(ConditionFactory.CreateSetConditionExecution(duel, id, condition));
				}
			}
			return executions;
		}

		/// <summary>
		/// 캐릭터수 만큼 능력치 버프. 자기 자신 포함.
		/// </summary>
		public static List<IExecution> EnhanceHpAndAttackByCharacterCountAction(Duel duel, int id, List<TargetInfo> targets, Dictionary<string, string> parameters)
		{
			List<IExecution> executions = new List<IExecution>();
			int hpEnhancement = int.Parse(parameters[ParamType.HpEnhance.ToString()]);
			int attackEnhancement = int.Parse(parameters[ParamType.AttackEnhance.ToString()]);
			foreach (var target in targets)
			{
				int characterId = target.CharacterId.Value;
				// The count is every character slot on the battlefield minus one. For example, 4
				// characters with HpEnhance 1 give +3 HP. When the count is 0, no step is emitted
				// for that target.
				int count = duel.Battlefield.GetCharacterSlots().Count - 1;
				// 캐릭터 수가 1보다 크다.
				// 1보다 크지 않다면 기존 적용중인 스탯을 취소해야하는데 적용이 안되어있을수도 있다.
				if (count > 0)
				{
					int totalHpEnhancement = hpEnhancement * count;
					int totalAttackEnhancement = attackEnhancement * count;

					executions.AddRange(DuelCalculator.CreateHpEnhanceExecutions(duel, characterId, totalHpEnhancement, false));
					executions.AddRange(DuelCalculator.CreateAttackEnhanceExecutions(duel, characterId, totalAttackEnhancement, false));
					// Separate HP and attack steps are followed by the combined
					// EnhanceAttackAndHpExecution step with the same totals.
					executions.Add(new EnhanceAttackAndHpExecution(characterId, totalAttackEnhancement, totalHpEnhancement));
				}
			}
			return executions;
		}

		/// <summary>
		/// 리소스를 지불하고 actionType에 따라 대상에게 효과를 처리한다.
		/// (DestroyerAction: 파괴, BruceBanerAction: 변신, UseResourceAndDamage: 데미지, UseResourceAndRecruitFromHand: 손패에서 영입)
		/// </summary>
		public static List<IExecution> UseResourceAndAction(Duel duel, ActionType actionType, int id, PlayerNo pno, List<TargetInfo> targets, Dictionary<string, string> parameters)
		{
			var executions = new List<IExecution>();
			var count = int.Parse(parameters[ParamType.Count.ToString()]);
			var cardDesc = duel.FindCardDesc(id);
			// The cost is paid by the controller of card id, not by pno. It is paid once
			// regardless of how many targets follow, and if resources are short, nothing at all is
			// emitted.
			var player = duel.GetPlayer(cardDesc.Controller);
			if (player.ResourceCount >= count)
			{
				executions.AddRange(TriggerHelper.ProcessAddPlayerResource(duel, cardDesc.Controller, -count, id));
				foreach (var target in targets)
				{
					if (actionType == ActionType.DestroyerAction)
					{
						executions.AddRange(KnockOut(duel, new List<TargetInfo>() { target }, id, AttackedType.Trigger));
					}
					else if (actionType == ActionType.BruceBanerAction)
					{
						var transformTargetName = parameters[ParamType.TransformTargetName.ToString()];
						executions.AddRange(TriggerHelper.ProcessTransformCharacter(duel, pno, id, target.CharacterId.Value,  transformTargetName));
					}
					else if (actionType == ActionType.UseResourceAndDamage)
					{
						var character = duel.Battlefield.FindCharacter(target.CharacterId.Value);
						// A target already at 0 HP or below is skipped even though the cost has
						// been paid.
						if (character.GetHp() <= 0)
						{
							// Trigger에 의해 대상 캐릭터가 데미지를 입거나 파괴되면 취소
							continue;
						}
						executions.AddRange(Damage(duel, parameters, new List<TargetInfo>() { target }, id));
					}
					else if (actionType == ActionType.UseResourceAndRecruitFromHand)
					{
						executions.AddRange(RecruitCharacterFromHand(duel, pno, new List<TargetInfo>() { target }, parameters));
					}
				}
			}
			return executions;
		}

		/// <summary>
		/// 대상 리소스를 무작위 슬롯으로 옮기거나 그 슬롯의 리소스와 교환한다.
		/// </summary>
		public static List<IExecution> ShuffleResourceSlots(Duel duel, int id, List<TargetInfo> targets)
		{
			List<IExecution> totalExecutions = new List<IExecution>();
			// The clone tracks resource positions across targets. Each target's steps run on it
			// before the next target, so a second target sees where the first one's move left
			// things.
			var copiedDuel = duel.Clone() as Duel;

			foreach (var target in targets)
			{
				List<IExecution> executions = new List<IExecution>();
				var targetSlotEnum = (SlotEnum)target.SlotEnum;
				// The condition id is read from the real duel's slot, while its current position
				// is searched on the clone, because an earlier target may already have moved it
				// there.
				var targetSlot = duel.Battlefield.GetSlot(targetSlotEnum);
				var cosmicCubeCondition = targetSlot.GetResourceCondition();
				var conditionId = cosmicCubeCondition.ConditionId;

				// - 게임 룰에 의해 resource가 2개 이상이 되는 상황이 발생하지 않음.
				// - 주사위 Swap -> 비전의 경우 능력을 발동했던 그 슬롯에 다시 돌아와야 함. 
				// 따라서 어떤 슬롯에 동일한 condtion이 있었는지 확인해두어야 한다.
				var startSlotEnum = SlotEnum.Slot1;
				// If no clone slot holds this condition id, startSlotEnum stays at Slot1.
				copiedDuel.Battlefield.ForEachSlot(slot =>
				{
					if (slot.HasResource())
					{
						var tempResource = slot.GetResourceCondition();
						if (tempResource.ConditionId == conditionId)
						{
							startSlotEnum = slot.SlotEnum;
						}
					}
				});

				var slotEnumList = duel.Battlefield.GetSlotEnumList().ToList();
				slotEnumList.Remove(startSlotEnum);
				// Iterating backwards lets RemoveAt drop locked or occupied slots without skipping
				// the next entry.
				for (int i = slotEnumList.Count - 1; i >= 0; i--)
				{
					var se = slotEnumList[i];
					var slot2 = copiedDuel.Battlefield.GetSlot(se);
					// 캐릭터가 있거나 Lock상태인 슬롯은 삭제한다.
					if (slot2.IsLocked() || slot2.GetCharacter() != null)
					{
						slotEnumList.RemoveAt(i);
					}
				}

				if (slotEnumList.Count == 0)
				{
					// A target with no free destination is skipped, and the other targets are
					// still processed.
					continue;
				}

				var endSlotEnum = slotEnumList[RANDOM.Next(0, slotEnumList.Count)];
				var slot3 = copiedDuel.Battlefield.GetSlot(endSlotEnum);
				// An occupied destination swaps resources with the start slot, and an empty one
				// receives the moved resource.
				if (slot3.HasResource())
				{
					executions.AddRange(DuelCalculator.CreateSwapResourceExecutions(copiedDuel, startSlotEnum, endSlotEnum));
				}
				else
				{
					executions.AddRange(DuelCalculator.CreateMoveResourceExecutions(copiedDuel, startSlotEnum, endSlotEnum));
				}

				// 결과 적용.
				totalExecutions.AddRange(executions);
				foreach (var exe in executions)
				{
					exe.Execute(copiedDuel);
				}
			}
			return totalExecutions;
		}

		public static List<IExecution> ChangeSlotResourceCount(Duel duel, List<TargetInfo> targets, Dictionary<string, string> parameters, bool isPresentation = true)
		{
			var executions = new List<IExecution>();
			// Count is added to the shard count of each target slot's resource, and may be
			// negative. Slots without a resource are ignored.
			var count = int.Parse(parameters[ParamType.Count.ToString()]);

			foreach (var target in targets)
			{
				var slot = duel.Battlefield.GetSlot((SlotEnum)target.SlotEnum);
				if (slot.HasResource())
				{
					var resource = slot.GetResourceCondition();
					var endCount = resource.ShardCount + count;
					// 트라스크 (ID: 2019100080201) 컨디션 제거 방지 5개로 대체
					if (endCount > DuelConstant.MaximumDropResourceCount)
					{
						// 최대 수치로 변경할수 없다면 변경하지 *않는다*
						continue;
					}
					endCount = Math.Min(endCount, DuelConstant.MaximumDropResourceCount);
					endCount = Math.Max(endCount, 0);
					// 리소스수 변동
					// 최대 수치 변동으로 endCount가 0이되면 Destroy 이펙트 호출을 위해 해당 코드 기재
					if (endCount == 0)
					{
						// A result at or below zero is clamped to 0 and goes through
						// DestroyResource instead of a count change. For example, 2 shards with
						// Count -3 gives -1, then 0, and the resource is destroyed.
						executions.AddRange(DestroyResource(duel, new List<TargetInfo>() { target }));
					}
					else
					{
						var slotEnum = slot.SlotEnum;
						executions.Add(new SetCosmicCubeConditionCount(slotEnum, resource.ConditionId, endCount, isPresentation));
					}
				}
			}
			return executions;
		}

		public static List<IExecution> SetCharacterHpAction(Duel duel, List<TargetInfo> targets, Dictionary<string, string> parameters)
		{
			var executions = new List<IExecution>();
			int hpValue = int.Parse(parameters[ParamType.HpValue.ToString()]);
			foreach (var target in targets)
			{
				// hpEnhance is the signed gap from the current HP to HpValue. For example, HP 3,
				// MaxHP 5 and HpValue 8 give a MaxHP step to 8 first, then HP 8 with a change of
				// +5.
				int characterId = target.CharacterId.Value;
				Character character = duel.Battlefield.FindCharacter(characterId);
				int hpEnhance = hpValue - character.GetHp();
				if (hpValue > character.MaxHP)
				{
					executions.Add(new SetCharacterMaxHp(characterId, hpValue, false));
				}
				executions.Add(new SetCharacterHp(characterId, hpValue, hpEnhance, true, true));
			}
			return executions;
		}
	}
}
