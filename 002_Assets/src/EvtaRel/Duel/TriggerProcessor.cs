/*
 * Runs a duel's automatic follow-up as a fixed-priority chain. Each call tries the stages in order
 * and returns the first non-empty batch, so a later stage runs only after every earlier one has
 * nothing left. The stages read board flags and queues and emit Executions that clear them, which
 * is what lets repeated calls advance. Card effects go through ProcessCardTriggers, which picks
 * targets and wraps each trigger, and ProcessTriggerAction, which finds the effect method by
 * reflection and fills its arguments by type. ProcessSynergyChange is not part of the chain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using EvtaRel.Data;
using EvtaRel.Duel.Execution;

namespace EvtaRel.Duel
{
	/// <summary>
	/// 행동 뒤에 저절로 일어나는 일들. ProcessTrigger 는 밀린 일 하나를 처리할 Execution 들을 돌려주고,
	/// Duel 은 그것을 수행한 뒤 빈 목록이 올 때까지 다시 부른다:
	/// 리더 쓰러짐(듀얼 끝) → 캐릭터 쓰러짐(KnockOut 트리거, 퇴장) → 쓴 액션 카드의 효과(EventCard 트리거) → 이동 → 등장(EnterTheBattlefield 트리거) → 전열 공격 페이즈의 라인 공격.
	/// 트리거의 효과는 ActionType 과 같은 이름의 TriggerAction 메서드가 만든다.
	/// </summary>
	public static class TriggerProcessor
	{
		/// <summary>
		/// Looked up by full name in this assembly on every effect; renaming or moving that type
		/// turns every trigger effect into an empty list.
		/// </summary>
		private const string TriggerActionTypeName = "EvtaRel.Duel.TriggerAction";

		public static List<IExecution> ProcessTrigger(Duel duel)
		{
			var executions = new List<IExecution>();
			// After the duel ends nothing more is produced, whatever flags or queues remain.
			if (duel.IsDuelEnd)
			{
				return executions;
			}

			executions.AddRange(ProcessLeaderDefeated(duel));
			if (executions.Count > 0) return executions;

			executions.AddRange(ProcessKnockOut(duel));
			if (executions.Count > 0) return executions;

			executions.AddRange(ProcessEventCard(duel));
			if (executions.Count > 0) return executions;

			executions.AddRange(ProcessMove(duel));
			if (executions.Count > 0) return executions;

			executions.AddRange(ProcessEnterTheBattlefield(duel));
			if (executions.Count > 0) return executions;

			executions.AddRange(ProcessBattleLineAttack(duel));
			return executions;
		}

		/// <summary>
		/// 리더 HP 가 0 이 되면 상대가 이긴다. 둘 다 0 이면 지금 차례인 플레이어가 이긴다.
		/// </summary>
		private static List<IExecution> ProcessLeaderDefeated(Duel duel)
		{
			var executions = new List<IExecution>();
			// Either flag keeps the duel going even with a leader at 0 HP or below.
			if (duel.HasFlag(DuelFlag.DisableEndDuel) || duel.HasFlag(DuelFlag.DisableLeaderKO))
			{
				return executions;
			}
			var defeated = Duel.GetPlayerNoList().Where(playerNo => duel.GetPlayer(playerNo).HP <= 0).ToList();
			if (defeated.Count == 0)
			{
				return executions;
			}
			// Example: player one at 0 HP and player two at 4 gives player two the win; both at or
			// below 0 gives TurnSide the win.
			var winner = defeated.Count == 2 ? duel.TurnSide : defeated[0].GetOppositePlayerNo();
			executions.Add(new EndDuel(winner, DateTime.UtcNow, false));
			return executions;
		}

		private static List<IExecution> ProcessKnockOut(Duel duel)
		{
			var executions = new List<IExecution>();
			if (duel.HasFlag(DuelFlag.DisableKO))
			{
				return executions;
			}
			// Unlike moves and entries, every knocked-out character is handled in the same batch.
			foreach (var slot in duel.Battlefield.GetCharacterSlots())
			{
				var character = slot.GetCharacter();
				if (character.GetHp() > 0)
				{
					continue;
				}
				// KnockOut triggers are built before the removal, while the character can still be
				// found on the board as their source.
				executions.AddRange(ProcessCardTriggers(duel, character.CardId, TriggerType.KnockOut, character.Controller, null));
				var attackedType = character.AttackedResult == null ? AttackedType.None : character.AttackedResult.Type;
				executions.AddRange(DuelCalculator.CreateRemoveCharacterExecutions(duel, character, character.KnockoutedPlayerNo, attackedType));
			}
			return executions;
		}

		/// <summary>
		/// 쓴 액션 카드 하나를 꺼내 그 EventCard 트리거를 낸다. 슬롯에 쓴 카드는 그 슬롯이 대상 후보일 때 그 슬롯만 대상으로 한다.
		/// </summary>
		private static List<IExecution> ProcessEventCard(Duel duel)
		{
			var executions = new List<IExecution>();
			if (duel.UsedEventCardInfos.Count == 0)
			{
				return executions;
			}
			// Peek leaves the entry queued; the DequeueUsedEventCardInfo execution removes it when
			// run.
			var info = duel.UsedEventCardInfos.Peek();
			var cardDesc = duel.FindCardDesc(info.cardId);
			var cardName = cardDesc == null ? string.Empty : cardDesc.Name;
			executions.Add(new DequeueUsedEventCardInfo(cardName));
			// An unknown card still returns the dequeue, so its entry leaves the queue without any
			// effect.
			if (cardDesc == null)
			{
				return executions;
			}
			// info.slotEnum becomes the preferred target when the card was used on a slot.
			executions.AddRange(ProcessCardTriggers(duel, info.cardId, TriggerType.EventCard, info.playerNo, info.slotEnum));
			return executions;
		}

		/// <summary>
		/// 이동 표시(SetCharacterMoveFlag)가 붙은 캐릭터를 옮기고 표시를 지운다.
		/// </summary>
		private static List<IExecution> ProcessMove(Duel duel)
		{
			var executions = new List<IExecution>();
			foreach (var slot in duel.Battlefield.GetCharacterSlots())
			{
				var character = slot.GetCharacter();
				var flags = character.GetFlags();
				// Both flags must be present; a character carrying only one is skipped.
				if (flags.ContainsKey(CharacterFlag.BeforeIndex) == false || flags.ContainsKey(CharacterFlag.AfterIndex) == false)
				{
					continue;
				}
				var to = flags[CharacterFlag.AfterIndex].ConvertIndexToSlotEnum();
				executions.Add(new UnsetCharacterFlag(character.CardId, CharacterFlag.BeforeIndex));
				executions.Add(new UnsetCharacterFlag(character.CardId, CharacterFlag.AfterIndex));
				// The flags are cleared even when the destination equals the current slot, in
				// which case no move and no AfterCharacterMoved trigger happen.
				if (to != slot.SlotEnum)
				{
					executions.AddRange(DuelCalculator.CreateMoveExecutions(duel, slot.SlotEnum, to, character.IsTriggerUsable()));
					executions.AddRange(ProcessCardTriggers(duel, character.CardId, TriggerType.AfterCharacterMoved, character.Controller, to));
				}
				// Only the first flagged character is handled per call; the rest wait for the next
				// call, after this batch has run.
				return executions;
			}
			return executions;
		}

		/// <summary>
		/// 막 전장에 나온 캐릭터의 등장 트리거
		/// </summary>
		private static List<IExecution> ProcessEnterTheBattlefield(Duel duel)
		{
			var executions = new List<IExecution>();
			foreach (var slot in duel.Battlefield.GetCharacterSlots())
			{
				var character = slot.GetCharacter();
				if (character.HasFlag(CharacterFlag.JustEntered) == false)
				{
					continue;
				}
				// The flag is cleared even when triggers are blocked, so a blocked character is
				// not checked again.
				executions.Add(new UnsetCharacterFlag(character.CardId, CharacterFlag.JustEntered));
				// Both the character's own trigger state and its controller's must allow triggers.
				if (character.IsTriggerUsable() && DuelCalculator.IsTriggerUsable(duel, character.Controller))
				{
					executions.AddRange(ProcessCardTriggers(duel, character.CardId, TriggerType.EnterTheBattlefield, character.Controller, slot.SlotEnum));
					executions.AddRange(ProcessCardTriggers(duel, character.CardId, TriggerType.AfterRecruit, character.Controller, slot.SlotEnum));
				}
				return executions;
			}
			return executions;
		}

		/// <summary>
		/// 전열 공격 페이즈: 차례인 플레이어의 캐릭터로 가득 찬 줄(가로/세로/대각선)마다 그 캐릭터들이 상대 리더를 공격한다. 한 턴에 한 번.
		/// </summary>
		private static List<IExecution> ProcessBattleLineAttack(Duel duel)
		{
			var executions = new List<IExecution>();
			var playerNo = duel.TurnSide;
			var player = duel.GetPlayer(playerNo);
			// The BattleLineAttackOccurred flag limits the attack to once; outside
			// BattleLineAttackPhase this stage yields nothing.
			if (duel.Phase != Phase.BattleLineAttackPhase || player.HasFlag(PlayerFlag.BattleLineAttackOccurred))
			{
				return executions;
			}
			if (player.HasFlag(PlayerFlag.DisableBattleLineAttack))
			{
				// Setting the flag marks the attack as done, so a disabled player passes this
				// stage without being checked again.
				executions.Add(new SetPlayerFlag(playerNo, PlayerFlag.BattleLineAttackOccurred));
				return executions;
			}
			return DuelCalculator.CreateBattleLineAttackExecutions(duel, playerNo);
		}

		/// <summary>
		/// 플레이어마다 전장의 캐릭터 수로 시너지 수를 다시 센다. 달라진 시너지만 AddPlayerSynergy 로 맞춘다 (없으면 빈 목록).
		/// </summary>
		public static List<IExecution> ProcessSynergyChange(Duel duel)
		{
			var executions = new List<IExecution>();
			if (duel.SynergyTable == null || duel.SynergyTable.SynergyDataTable == null)
			{
				return executions;
			}
			foreach (var playerNo in Duel.GetPlayerNoList())
			{
				var player = duel.GetPlayer(playerNo);
				var counts = new Dictionary<string, int>();
				duel.Battlefield.ForEachCharacter(playerNo, (slot, character) =>
				{
					// Characters whose name has no synergy team are not counted.
					var synergy = duel.SynergyTable.GetSynergyTeamByCharacter(character.Name);
					if (synergy != null)
					{
						int count;
						counts.TryGetValue(synergy.Name, out count);
						counts[synergy.Name] = count + 1;
					}
				});
				foreach (var synergyData in duel.SynergyTable.SynergyDataTable.Values)
				{
					int count;
					counts.TryGetValue(synergyData.Name, out count);
					// Example: a stored count of 2 and a board count of 3 gives +1; a synergy with
					// no characters left gives a negative diff that brings it back to 0.
					var diff = count - player.GetSynergyCount(synergyData.Name);
					if (diff != 0)
					{
						executions.Add(new AddPlayerSynergy(playerNo, synergyData.Name, diff));
					}
				}
			}
			return executions;
		}

		/// <summary>
		/// 카드의 triggerType 트리거들을 낸다. 대상을 고르는 트리거는 Targetting 으로 대상을 정하고, selectedSlot 이 후보에 있으면 그것만 대상으로 한다.
		/// </summary>
		public static List<IExecution> ProcessCardTriggers(Duel duel, int cardId, TriggerType triggerType, PlayerNo playerNo, SlotEnum? selectedSlot)
		{
			var executions = new List<IExecution>();
			var cardDesc = duel.FindCardDesc(cardId);
			if (cardDesc == null || duel.TriggerTable == null)
			{
				return executions;
			}
			var triggers = duel.TriggerTable.GetTriggerDatas(cardDesc.Name);
			if (triggers == null)
			{
				return executions;
			}
			foreach (var trigger in triggers.Where(data => data.Trigger == triggerType))
			{
				// Parameters depend on the card's level; a null result becomes an empty
				// dictionary.
				var parameters = DuelCalculator.GetParameters(trigger, cardDesc.Level) ?? new Dictionary<string, string>();
				var targets = new List<TargetInfo>();
				// A null TargettingData or a nontargetting trigger leaves the targets empty.
				if (trigger.TargettingData != null && trigger.TargettingData.IsNontargetting == false)
				{
					var source = duel.Battlefield.FindCharacter(cardId);
					targets = Targetting.GetTargets(duel, playerNo, source, trigger.TargettingData, parameters);
					// Example: with candidates on two slots and selectedSlot on one of them,
					// targeting narrows to that one; if selectedSlot is null or not a candidate,
					// all candidates stay.
					var selected = targets.Where(target => selectedSlot.HasValue && target.SlotEnum == selectedSlot).ToList();
					if (selected.Count > 0)
					{
						targets = selected;
					}
				}
				// the presentation (TriggerShotFactory) reads the trigger's source, type, targets and the source's slot from a TriggerExecution
				var lastPosition = new Dictionary<int, SlotEnum>();
				// The source's slot is recorded only while the card is on the battlefield.
				var sourceSlot = duel.Battlefield.FindSlot(cardId);
				if (sourceSlot != null)
				{
					lastPosition[cardId] = sourceSlot.SlotEnum;
				}
				// The effect executions are built now, from the current board and targets, and
				// nested inside the TriggerExecution.
				executions.Add(new TriggerExecution(cardId, cardDesc.Name, triggerType, trigger.Action, targets, lastPosition,
					ProcessTriggerAction(duel, trigger, targets, playerNo, cardDesc.Name, cardId), playerNo));
			}
			return executions;
		}

		/// <summary>
		/// 트리거 하나의 효과: ActionType 과 같은 이름의 TriggerAction 메서드를 인자 이름에 맞춰 부른다.
		/// </summary>
		public static List<IExecution> ProcessTriggerAction(Duel duel, TriggerData trigger, List<TargetInfo> targets, PlayerNo playerNo, string sourceName, int sourceId)
		{
			// The ActionType's enum name selects the method.
			var method = FindTriggerActionMethod(trigger.Action.ToString());
			if (method == null)
			{
				return new List<IExecution>();
			}
			var cardDesc = duel.FindCardDesc(sourceId);
			// A card missing from the duel uses level-1 parameters.
			var parameters = DuelCalculator.GetParameters(trigger, cardDesc == null ? 1 : cardDesc.Level) ?? new Dictionary<string, string>();
			var arguments = method.GetParameters().Select(parameter => BindArgument(parameter, duel, trigger, targets, playerNo, sourceName, sourceId, parameters)).ToArray();
			// Methods are invoked as static; a result that is not a List<IExecution> becomes an
			// empty list.
			var result = method.Invoke(null, arguments) as List<IExecution>;
			return result ?? new List<IExecution>();
		}

		private static MethodInfo FindTriggerActionMethod(string actionName)
		{
			var type = typeof(TriggerProcessor).Assembly.GetType(TriggerActionTypeName);
			if (type == null)
			{
				return null;
			}
			// Only public static methods returning a List<IExecution> are candidates; when there
			// are overloads, the first one GetMethods lists wins.
			return type.GetMethods(BindingFlags.Public | BindingFlags.Static)
				.FirstOrDefault(method => method.Name == actionName && typeof(List<IExecution>).IsAssignableFrom(method.ReturnType));
		}

		private static object BindArgument(ParameterInfo parameter, Duel duel, TriggerData trigger, List<TargetInfo> targets, PlayerNo playerNo, string sourceName, int sourceId, Dictionary<string, string> parameters)
		{
			var type = parameter.ParameterType.IsByRef ? parameter.ParameterType.GetElementType() : parameter.ParameterType;
			// Checked first with IsInstanceOfType, so a parameter declared as a base type of Duel,
			// such as object, also receives the duel.
			if (type.IsInstanceOfType(duel)) return duel;
			if (type == typeof(List<TargetInfo>)) return targets;
			if (type == typeof(Dictionary<string, string>)) return parameters;
			if (type == typeof(PlayerNo)) return playerNo;
			if (type == typeof(TriggerData)) return trigger;
			if (type == typeof(ActionType)) return trigger.Action;
			if (type == typeof(string)) return sourceName;
			if (type == typeof(Leader)) return duel.GetLeader(playerNo);
			if (type == typeof(int))
			{
				// Only an int named leaderId gets the leader id; every other int parameter
				// receives sourceId.
				return parameter.Name == "leaderId" ? Duel.GetLeaderId(playerNo) : sourceId;
			}
			if (parameter.HasDefaultValue) return parameter.DefaultValue;
			// An unmatched parameter gets its declared default, otherwise the default of a value
			// type, or null.
			return type.IsValueType ? Activator.CreateInstance(type) : null;
		}
	}
}
