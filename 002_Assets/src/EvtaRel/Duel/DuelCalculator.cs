using System;
using System.Collections.Generic;
using System.Linq;

using EvtaRel.Data;
using EvtaRel.Duel.Execution;
using Melvezo;

namespace EvtaRel.Duel
{
	/// <summary>
	/// 듀얼 규칙 계산. 액션과 트리거가 Duel 을 바꿀 Execution 목록을 여기서 만든다. Duel 자체는 바꾸지 않는다.
	/// </summary>
	public static partial class DuelCalculator
	{
		#region 수치

		public static int MultiplyDecimal(int value, decimal magnification)
		{
			return (int)decimal.Round(value * magnification, MidpointRounding.AwayFromZero);
		}

		/// <summary>
		/// probability(%) 확률로 true
		/// </summary>
		public static bool CalculateRandomByProbability(int probability)
		{
			return RandomEx.Random.Next(100) < probability;
		}

		/// <summary>
		/// 두 슬롯 중심 사이의 거리 (줄/레인 칸 단위)
		/// </summary>
		public static float GetSlotDistance(Slot a, Slot b)
		{
			var line = a.GetLine() - b.GetLine();
			var lane = a.GetLane() - b.GetLane();
			return (float)Math.Sqrt(line * line + lane * lane);
		}

		public static float GetSlotDistance(SlotEnum a, SlotEnum b)
		{
			var line = a.GetLine() - b.GetLine();
			var lane = a.GetLane() - b.GetLane();
			return (float)Math.Sqrt(line * line + lane * lane);
		}

		/// <summary>
		/// keySelector 값 순으로 (같은 값은 원래 순서대로) 정렬한 새 목록
		/// </summary>
		public static List<Slot> GetSortedList<T>(List<Slot> slots, Func<Slot, T> keySelector, bool isAscending) where T : IComparable<T>
		{
			return isAscending ? slots.OrderBy(keySelector).ToList() : slots.OrderByDescending(keySelector).ToList();
		}

		#endregion

		#region 덱, 손패, 자원

		/// <summary>
		/// 카드 목록을 섞는다 (덱 셔플 실행용).
		/// </summary>
		public static List<CardDesc> ShuffleCardDesc(List<CardDesc> cardList)
		{
			return InitialShuffleCardDesc(null, cardList);
		}

		/// <summary>
		/// 듀얼 시작 때 덱을 섞는다. 처음에 뽑지 않을 카드(Duel.NotToDrawCardsList)는 맨 뒤로 보낸다.
		/// </summary>
		public static List<CardDesc> InitialShuffleCardDesc(Duel duel, List<CardDesc> cardList)
		{
			var shuffled = cardList.ToList();
			for (var i = shuffled.Count - 1; i > 0; i--)
			{
				var j = RandomEx.Random.Next(i + 1);
				var temp = shuffled[i];
				shuffled[i] = shuffled[j];
				shuffled[j] = temp;
			}
			var notToDraw = duel == null ? null : duel.NotToDrawCardsList;
			if (notToDraw == null || notToDraw.Count == 0)
			{
				return shuffled;
			}
			return shuffled.Where(card => notToDraw.Contains(card.Name) == false)
				.Concat(shuffled.Where(card => notToDraw.Contains(card.Name)))
				.ToList();
		}

		/// <summary>
		/// 덱 맨 위에서 count 장을 뽑는다. 손패 최대치를 넘으면 그만 뽑는다.
		/// </summary>
		public static List<IExecution> CreateDrawCardExecutions(Duel duel, PlayerNo playerNo, int count, bool isReplaced = false)
		{
			var executions = new List<IExecution>();
			var player = duel.GetPlayer(playerNo);
			var library = player.GetLibrary();
			var drawCount = Math.Min(count, library.Count);
			if (drawCount <= 0)
			{
				return executions;
			}
			var cardIdList = library.CardIdList.Take(drawCount).ToList();
			executions.Add(new DrawCard(playerNo, cardIdList, library.Count - drawCount, isReplaced));
			return executions;
		}

		/// <summary>
		/// 손패를 교체한다: 고른 카드를 덱 맨 뒤로 돌리고 그만큼 새로 뽑는다.
		/// </summary>
		public static List<IExecution> CreateReplaceCardExecutions(Duel duel, PlayerNo playerNo, int count, List<int> cardIdList)
		{
			var executions = new List<IExecution>();
			var simulated = duel.Clone() as Duel;
			var discard = new DiscardCard(playerNo, cardIdList, true);
			discard.Execute(simulated);
			executions.Add(discard);
			executions.AddRange(CreateDrawCardExecutions(simulated, playerNo, count, true));
			return executions;
		}

		/// <summary>
		/// 이번 턴에 playerNo 가 기본으로 얻는 자원 수
		/// </summary>
		public static int GetCurrentCosmicGainCount(Duel duel, PlayerNo playerNo, int turn)
		{
			if (duel.TurnByCosmicFragmentTable == null)
			{
				return 1;
			}
			return duel.TurnByCosmicFragmentTable.GetGainCountByTurn(turn, playerNo);
		}

		/// <summary>
		/// 이번 턴에 떨어지는 코스믹 큐브의 조각(shard) 수
		/// </summary>
		public static int GetCurrentShardCount(Duel duel, PlayerNo playerNo, int turn)
		{
			if (duel.TurnByCosmicFragmentTable == null)
			{
				return 1;
			}
			return duel.TurnByCosmicFragmentTable.GetFragmentCountByTurn(turn, playerNo);
		}

		/// <summary>
		/// 빈 슬롯 중 하나에 코스믹 큐브를 떨어뜨린다 (큐브가 없는 빈 슬롯이 없으면 떨어뜨리지 않는다).
		/// </summary>
		public static List<IExecution> CreateDropCosmicCubeExecutions(Duel duel, PlayerNo playerNo, int shardCount)
		{
			var executions = new List<IExecution>();
			var emptySlots = duel.Battlefield.GetEmptySlots().Where(slot => slot.AbleToRecruit()).ToList();
			if (emptySlots.Count == 0)
			{
				return executions;
			}
			var slot = emptySlots[RandomEx.Random.Next(emptySlots.Count)];
			executions.AddRange(CreateDropCosmicCubeToSlotExecutions(duel, slot.SlotEnum, shardCount));
			return executions;
		}

		/// <summary>
		/// 새 규칙: 캐릭터가 없는 모든 슬롯에 큐브를 하나씩 (이미 있으면 더 쌓지 않는다).
		/// </summary>
		public static List<IExecution> CreateDropCosmicCubeExecutionsNewRule(Duel duel, PlayerNo playerNo, int shardCount)
		{
			var executions = new List<IExecution>();
			foreach (var slot in duel.Battlefield.GetEmptySlots())
			{
				executions.AddRange(CreateDropCosmicCubeToSlotExecutions(duel, slot.SlotEnum, shardCount));
			}
			return executions;
		}

		private static List<IExecution> CreateDropCosmicCubeToSlotExecutions(Duel duel, SlotEnum slotEnum, int shardCount)
		{
			var executions = new List<IExecution>();
			var conditionId = duel.GetNextConditionId();
			executions.Add(new RegisterConditionId(conditionId));
			var cube = new CosmicCubeCondition(-1, conditionId, shardCount, true, DropCosmicCube.CubeState.Dropped);
			executions.Add(new SetSlotCondition(slotEnum, cube));
			executions.AddRange(cube.ProcessAddCondition(duel, slotEnum));
			return executions;
		}

		#endregion

		#region 카드 사용 조건

		public static bool IsTriggerUsable(Duel duel, PlayerNo playerNo)
		{
			return duel.HasFlag(DuelFlag.CampaignDisableTrigger) == false;
		}

		/// <summary>
		/// 쓰고 나서 다시 덱으로 돌아가는 액션 카드인지 (트리거 변수 Reusable)
		/// </summary>
		public static bool IsActionCardReusable(Duel duel, int cardId)
		{
			var cardDesc = duel.FindCardDesc(cardId);
			var triggers = duel.TriggerTable.GetTriggerDatas(cardDesc.Name);
			if (triggers == null)
			{
				return false;
			}
			foreach (var trigger in triggers)
			{
				var parameters = GetParameters(trigger, cardDesc.Level);
				string reusable;
				if (parameters != null && parameters.TryGetValue(ParamType.Reusable.ToString(), out reusable) && reusable.IsBoolTrueString())
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// 모집 전 트리거가 바꾼 비용 (변수 Cost 와 ModifyType: Set 또는 Add)
		/// </summary>
		public static int GetModifiedCardCost(Duel duel, CardDesc cardDesc, TriggerData trigger, int resource)
		{
			var parameters = GetParameters(trigger, cardDesc.Level);
			string cost;
			if (parameters == null || parameters.TryGetValue(ParamType.Cost.ToString(), out cost) == false)
			{
				return resource;
			}
			string modifyType;
			parameters.TryGetValue(ParamType.ModifyType.ToString(), out modifyType);
			var value = int.Parse(cost);
			var result = modifyType == "Add" ? resource + value : value;
			return Math.Max(0, result);
		}

		/// <summary>
		/// 모집 전 트리거가 잠긴 슬롯에도 모집할 수 있게 하는지 (변수 SlotFlag 가 LockedSlot)
		/// </summary>
		public static bool GetModifiedRecruitLockSlot(CardDesc cardDesc, TriggerData trigger, bool isLockRecruit)
		{
			var parameters = GetParameters(trigger, cardDesc.Level);
			string slotFlag;
			if (parameters != null && parameters.TryGetValue(ParamType.SlotFlag.ToString(), out slotFlag) && slotFlag == SlotFlag.LockedSlot.ToString())
			{
				return false;
			}
			return isLockRecruit;
		}

		/// <summary>
		/// 액션 카드를 slotEnum 을 대상으로 쓸 수 있는지: 대상을 고르는 효과라면 그 슬롯이 대상 후보여야 한다.
		/// </summary>
		public static bool CheckEventCardUsable(Duel duel, PlayerNo playerNo, SlotEnum? slotEnum, int cardId, List<TriggerData> triggerDatas)
		{
			var cardDesc = duel.FindCardDesc(cardId);
			foreach (var trigger in triggerDatas)
			{
				if (trigger.Trigger != TriggerType.EventCard)
				{
					continue;
				}
				if (trigger.TargettingData == null || trigger.TargettingData.IsNontargetting)
				{
					continue;
				}
				var parameters = GetParameters(trigger, cardDesc.Level) ?? new Dictionary<string, string>();
				var targets = Targetting.GetTargets(duel, playerNo, null, trigger.TargettingData, parameters);
				if (targets.Count == 0)
				{
					return false;
				}
				if (slotEnum.HasValue && targets.Any(target => target.SlotEnum == null || target.SlotEnum == slotEnum) == false)
				{
					return false;
				}
			}
			return true;
		}

		public static Dictionary<string, string> GetParameters(TriggerData trigger, int level)
		{
			if (trigger.Parameters == null || trigger.Parameters.Count == 0)
			{
				return null;
			}
			Dictionary<string, string> parameters;
			if (trigger.Parameters.TryGetValue(level, out parameters))
			{
				return parameters;
			}
			return trigger.Parameters.OrderBy(pair => pair.Key).Last(pair => pair.Key <= level || pair.Key == trigger.Parameters.Keys.Min()).Value;
		}

		#endregion

		#region 강화, 데미지, 퇴장

		/// <summary>
		/// 공격력을 enhance 만큼 바꾼다 (0 아래로는 내려가지 않는다). showEnhance 면 바뀐 양을 연출에 넘긴다.
		/// </summary>
		public static List<IExecution> CreateAttackEnhanceExecutions(Duel duel, int cardId, int enhance, bool showEnhance = false)
		{
			var executions = new List<IExecution>();
			var character = duel.Battlefield.FindCharacter(cardId);
			if (character == null)
			{
				return executions;
			}
			var attack = Math.Max(0, character.GetAttack() + enhance);
			executions.Add(new SetCharacterAtk(cardId, attack, showEnhance ? (int?)enhance : null));
			return executions;
		}

		/// <summary>
		/// 최대 HP 와 현재 HP 를 enhance 만큼 바꾼다.
		/// </summary>
		public static List<IExecution> CreateHpEnhanceExecutions(Duel duel, int cardId, int enhance, bool hasShot = true)
		{
			var executions = new List<IExecution>();
			var character = duel.Battlefield.FindCharacter(cardId);
			if (character == null)
			{
				return executions;
			}
			var maxHp = Math.Max(1, character.MaxHP + enhance);
			executions.Add(new SetCharacterMaxHp(cardId, maxHp));
			executions.Add(new SetCharacterHp(cardId, Math.Min(maxHp, character.GetHp() + enhance), enhance, hasShot));
			return executions;
		}

		/// <summary>
		/// 캐릭터가 damage 를 받는다. 상태(방어막 등)가 데미지를 바꿀 수 있다. HP 가 0 이하가 되면 트리거 처리에서 퇴장한다. sourceId 가 null 이면 공격자 없는 데미지(스크립트).
		/// </summary>
		public static List<IExecution> CreateDamageExecutions(Duel duel, int? sourceId, int targetCardId, int damage, bool hasShot, AttackedType attackedType, bool hasFloatingMessage = false)
		{
			var executions = new List<IExecution>();
			var target = duel.Battlefield.FindCharacter(targetCardId);
			if (target == null)
			{
				return executions;
			}
			int? attackerId = sourceId.HasValue && (duel.Battlefield.FindCharacter(sourceId.Value) != null || Duel.IsLeaderId(sourceId.Value) || duel.FindCardDesc(sourceId.Value) != null) ? sourceId : null;
			foreach (var condition in target.GetConditionList().ToList())
			{
				executions.AddRange(condition.ProcessAttacked(duel, targetCardId, attackerId, attackedType, ref damage));
			}
			damage = Math.Max(0, damage);
			if (target.HasFlag(CharacterFlag.Immortal) && damage >= target.GetHp())
			{
				damage = Math.Max(0, target.GetHp() - 1);
			}
			var resultHp = target.GetHp() - damage;
			executions.Add(new SetCharacterHp(targetCardId, resultHp, -damage, hasShot, hasFloatingMessage));
			PlayerNo? knockoutedPlayerNo = null;
			if (resultHp <= 0 && attackerId.HasValue)
			{
				knockoutedPlayerNo = duel.GetController(attackerId.Value);
			}
			executions.Add(new SetCharacterAttackedResult(targetCardId, new CharacterAttackedResult(attackedType, attackerId, damage), knockoutedPlayerNo));
			return executions;
		}

		/// <summary>
		/// 슬롯에 주는 데미지: 그 슬롯의 캐릭터가 받는다. 빈 슬롯이면 아무 일도 없다.
		/// </summary>
		public static List<IExecution> CreateSlotDamageExecutions(Duel duel, int sourceId, SlotEnum slotEnum, int damage, bool hasShot, AttackedType attackedType)
		{
			var character = duel.Battlefield.GetSlot(slotEnum).GetCharacter();
			if (character == null)
			{
				return new List<IExecution>();
			}
			return CreateDamageExecutions(duel, sourceId, character.CardId, damage, hasShot, attackedType);
		}

		/// <summary>
		/// 효과를 낸 쪽으로 공격 종류를 정한다: 리더는 리더 스킬, 액션 카드는 이벤트 카드, 그 밖(캐릭터)은 트리거.
		/// </summary>
		public static AttackedType FindAttackedType(Duel duel, int sourceId)
		{
			if (Duel.IsLeaderId(sourceId))
			{
				return AttackedType.LeaderSkill;
			}
			if (duel.Battlefield.FindCharacter(sourceId) != null)
			{
				return AttackedType.Trigger;
			}
			var cardDesc = duel.FindCardDesc(sourceId);
			var cardData = cardDesc == null || duel.CardFactory == null ? null : duel.CardFactory.GetCardData(cardDesc);
			if (cardData != null && cardData.cardType.IsCharacterCard() == false)
			{
				return AttackedType.EventCard;
			}
			return AttackedType.Trigger;
		}

		/// <summary>
		/// 캐릭터를 지치게 한다 (전열 공격 한 번을 쉰다). 이미 지친 캐릭터에는 다시 걸지 않는다.
		/// </summary>
		public static List<IExecution> CreateExhaustCondition(Duel duel, int cardId)
		{
			var executions = new List<IExecution>();
			var character = duel.Battlefield.FindCharacter(cardId);
			if (character == null || character.GetCondition<ExhaustCondition>() != null)
			{
				return executions;
			}
			var conditionId = duel.GetNextConditionId();
			executions.Add(new RegisterConditionId(conditionId));
			executions.AddRange(ConditionFactory.CreateSetConditionExecution(duel, cardId, new ExhaustCondition(cardId, conditionId, 1)));
			return executions;
		}

		/// <summary>
		/// 캐릭터가 전장에서 물러난다. knockoutedPlayerNo 가 쓰러뜨린 플레이어면 그 플레이어의 KO 기록이 오른다.
		/// </summary>
		public static List<IExecution> CreateRemoveCharacterExecutions(Duel duel, Character character, PlayerNo? knockoutedPlayerNo, AttackedType attackedType)
		{
			var executions = new List<IExecution>();
			var slot = duel.Battlefield.FindSlot(character.CardId);
			if (slot == null)
			{
				return executions;
			}
			foreach (var condition in character.GetConditionList().ToList())
			{
				executions.AddRange(condition.ProcessRemoveCondition(duel, character.CardId));
			}
			duel.Battlefield.ForeachAreaCondition(areaCondition => executions.AddRange(areaCondition.ProcessCharacterLeave(duel, character.CardId)));
			duel.Battlefield.ForeachAreaCondition(areaCondition => {
				if (areaCondition.SourceId == character.CardId)
				{
					executions.AddRange(areaCondition.ProcessRemoveCondition(duel));
				}
			});
			executions.AddRange(duel.Battlefield.CreateRemoveAreaConditionExecution(character.CardId));
			var cardDesc = duel.FindCardDesc(character.CardId);
			if (cardDesc != null)
			{
				executions.Add(new SetCardKnockOutCount(character.CardId, cardDesc.KnockoutCount + 1));
			}
			if (knockoutedPlayerNo.HasValue && knockoutedPlayerNo.Value.IsPlayer() && knockoutedPlayerNo.Value != character.Controller)
			{
				executions.Add(new KnockOutRecord(knockoutedPlayerNo.Value, character.Name, character.CardData == null ? null : character.CardData.rarity));
			}
			executions.Add(new RemoveCharacter(character.CardId, slot.SlotEnum));
			return executions;
		}

		#endregion

		#region 전투

		/// <summary>
		/// attacker 가 defender 를 공격한 결과. defender 는 attacker 의 공격력만큼, attacker 는 defender 공격력의 counterRatio% 만큼 받는다.
		/// </summary>
		public static CombatPerSlotCharacterResult MoveCombatResult(Duel duel, int attackerId, int defenderId, int addOut = 100, bool isMove = false)
		{
			var simulated = duel.Clone() as Duel;
			var attacker = simulated.Battlefield.FindCharacter(attackerId);
			var defender = simulated.Battlefield.FindCharacter(defenderId);
			var attackerSlot = simulated.Battlefield.FindSlot(attackerId);
			var defenderSlot = simulated.Battlefield.FindSlot(defenderId);

			var slotExecutions = new List<IExecution>();
			var attackDamage = attacker.GetAttack();
			var counterDamage = defender.HasFlag(CharacterFlag.CanNotCounterAttack) ? 0 : defender.GetAttack() * addOut / 100;

			var toDefender = CreateDamageExecutions(simulated, attackerId, defenderId, attackDamage, true, AttackedType.Battle, false);
			Execute(simulated, toDefender);
			slotExecutions.AddRange(toDefender);

			var toAttacker = new List<IExecution>();
			if (counterDamage > 0)
			{
				toAttacker = CreateDamageExecutions(simulated, defenderId, attackerId, counterDamage, true, AttackedType.Battle, false);
				Execute(simulated, toAttacker);
				slotExecutions.AddRange(toAttacker);
			}

			var attackerResult = new CombatCharacterResult(attackerId, attacker.Name, attackerSlot.SlotEnum, attackDamage, attacker.GetHp());
			var defenderResult = new CombatCharacterResult(defenderId, defender.Name, defenderSlot.SlotEnum, counterDamage, defender.GetHp());
			return new CombatPerSlotCharacterResult(slotExecutions, attacker.Controller, defender.Controller, attackerResult, defenderResult);
		}

		/// <summary>
		/// 캐릭터가 이동해 상대 캐릭터를 공격한다. 상대만 쓰러지고 공격한 캐릭터가 살아남으면 그 칸으로 들어간다.
		/// </summary>
		public static List<IExecution> CreateAttackCharacterExecutions(Duel duel, PlayerNo playerNo, int attackerId, int defenderId, SlotEnum startSlotEnum, SlotEnum endSlotEnum, bool isMove)
		{
			var executions = new List<IExecution>();
			executions.Add(new SetDuelFlag(DuelFlag.CombatOccured, true));
			var combat = MoveCombatResult(duel, attackerId, defenderId, DuelConstant.DefenderCounterRatio, isMove);
			executions.Add(new CombatCharacter(combat));
			executions.AddRange(combat.SlotExecutions);
			if (isMove && combat.Defender.Hp <= 0 && combat.Attacker.Hp > 0)
			{
				executions.Add(new SetCharacterMoveFlag(attackerId, startSlotEnum.GetIndex(), endSlotEnum.GetIndex()));
			}
			return executions;
		}

		/// <summary>
		/// 캐릭터가 상대 리더를 공격한 결과. damagePercent% 의 공격력만큼 리더 HP 가 줄어든다.
		/// </summary>
		public static CombatPerSlotLeaderResult AttackLeaderResult(Duel duel, int attackerId, int damagePercent)
		{
			return AttackLeaderResult(duel, attackerId, damagePercent, true);
		}

		/// <summary>
		/// withRecord 가 false 면 리더 피해 기록(CombatRecord)은 호출한 쪽이 남긴다.
		/// </summary>
		public static CombatPerSlotLeaderResult AttackLeaderResult(Duel duel, int attackerId, int damagePercent, bool withRecord)
		{
			var attacker = duel.Battlefield.FindCharacter(attackerId);
			var attackerSlot = duel.Battlefield.FindSlot(attackerId);
			var defenderNo = attacker.Controller.GetOppositePlayerNo();
			var defender = duel.GetPlayer(defenderNo);

			var damage = attacker.GetAttack() * damagePercent / 100;
			if (defender.IgnoreDamage || defender.HasFlag(PlayerFlag.CanNotDefeat) && damage >= defender.HP)
			{
				damage = defender.IgnoreDamage ? 0 : Math.Max(0, defender.HP - 1);
			}
			var remain = Math.Max(0, defender.HP - damage);
			var slotExecutions = new List<IExecution> {
				new SetLeaderHp(defenderNo, remain, damage, true, false),
			};
			if (withRecord)
			{
				slotExecutions.Add(new CombatRecord(defenderNo, new List<string> { AttackedReason.LeaderDamaged.ToString() }, damage));
			}
			var attackerResult = new CombatCharacterResult(attackerId, attacker.Name, attackerSlot.SlotEnum, damage, attacker.GetHp());
			return new CombatPerSlotLeaderResult(attacker.Controller, defenderNo, attackerResult, new CombatLeaderResult(damage, remain), slotExecutions);
		}

		/// <summary>
		/// 한 캐릭터가 상대 리더를 바로 공격한다 (전투 연출 + 리더 HP 변화).
		/// </summary>
		public static List<IExecution> CreateDirectLeaderAttackPerSlotExecutions(Duel duel, PlayerNo attackerPlayerNo, Character character, int addDamage)
		{
			var executions = new List<IExecution>();
			var result = AttackLeaderResult(duel, character.CardId, addDamage);
			executions.Add(new DirectLeaderAttack(attackerPlayerNo, result));
			executions.AddRange(result.SlotExecutions);
			return executions;
		}

		/// <summary>
		/// 여러 캐릭터가 차례로 상대 리더를 공격한다. 리더가 쓰러지면 멈춘다.
		/// </summary>
		public static List<IExecution> CreateLeaderDirectAttackExecutions(Duel duel, PlayerNo playerNo, List<int> characterIdList, int damagePercent)
		{
			var executions = new List<IExecution>();
			var simulated = duel.Clone() as Duel;
			foreach (var cardId in characterIdList)
			{
				var character = simulated.Battlefield.FindCharacter(cardId);
				if (character == null)
				{
					continue;
				}
				var attack = CreateDirectLeaderAttackPerSlotExecutions(simulated, playerNo, character, damagePercent);
				Execute(simulated, attack);
				executions.AddRange(attack);
				if (simulated.GetPlayer(playerNo.GetOppositePlayerNo()).HP <= 0)
				{
					break;
				}
			}
			return executions;
		}

		/// <summary>
		/// 캐릭터를 빈 슬롯으로 옮긴다 (도착 슬롯의 큐브를 얻는다).
		/// </summary>
		public static List<IExecution> CreateMoveExecutions(Duel duel, SlotEnum from, SlotEnum to, bool isTriggerUsable = false)
		{
			var executions = new List<IExecution>();
			var character = duel.Battlefield.GetSlot(from).GetCharacter();
			if (character == null || duel.Battlefield.GetSlot(to).GetCharacter() != null)
			{
				return executions;
			}
			var resource = character.HasFlag(CharacterFlag.CanNotAbsorbResource) ? 0 : duel.Battlefield.GetSlot(to).GetResource();
			executions.Add(new MoveCharacter(character.CardId, from, to, isTriggerUsable, true, resource));
			return executions;
		}

		/// <summary>
		/// 두 슬롯의 캐릭터를 맞바꾼다. 한쪽이 비어 있으면 다른 쪽 캐릭터가 그리로 옮겨 간다.
		/// </summary>
		public static List<IExecution> CreateSwapExecutions(Duel duel, SlotEnum a, SlotEnum b)
		{
			var executions = new List<IExecution>();
			var characterA = duel.Battlefield.GetSlot(a).GetCharacter();
			var characterB = duel.Battlefield.GetSlot(b).GetCharacter();
			if (a == b || (characterA == null && characterB == null))
			{
				return executions;
			}
			if (characterA == null)
			{
				return CreateMoveExecutions(duel, b, a);
			}
			if (characterB == null)
			{
				return CreateMoveExecutions(duel, a, b);
			}
			executions.Add(new SwapCharacter(characterA.CardId, characterB.CardId, a, b));
			return executions;
		}

		/// <summary>
		/// 슬롯을 잠근다 (LockSlotCondition): 잠긴 슬롯에는 모집할 수 없다.
		/// </summary>
		public static List<IExecution> CreateLockSlotExecution(Duel duel, int sourceId, SlotEnum slotEnum)
		{
			var executions = new List<IExecution>();
			var conditionId = duel.GetNextConditionId();
			executions.Add(new RegisterConditionId(conditionId));
			executions.AddRange(SlotConditionFactory.CreateSetSlotConditionExecution(duel, slotEnum, new LockSlotCondition(sourceId, conditionId, null)));
			return executions;
		}

		/// <summary>
		/// from 슬롯의 자원(코스믹 큐브)을 to 슬롯으로 옮긴다.
		/// </summary>
		public static List<IExecution> CreateMoveResourceExecutions(Duel duel, SlotEnum from, SlotEnum to)
		{
			var executions = new List<IExecution>();
			var resource = duel.Battlefield.GetSlot(from).GetResourceCondition();
			if (resource == null || from == to)
			{
				return executions;
			}
			executions.Add(new RemoveSlotCondition(from, resource.ConditionId));
			executions.Add(new SetSlotCondition(to, resource.Clone() as SlotCondition));
			return executions;
		}

		/// <summary>
		/// 두 슬롯의 자원(코스믹 큐브)을 맞바꾼다.
		/// </summary>
		public static List<IExecution> CreateSwapResourceExecutions(Duel duel, SlotEnum a, SlotEnum b)
		{
			var executions = new List<IExecution>();
			var resourceA = duel.Battlefield.GetSlot(a).GetResourceCondition();
			var resourceB = duel.Battlefield.GetSlot(b).GetResourceCondition();
			if (a == b)
			{
				return executions;
			}
			if (resourceA != null)
			{
				executions.Add(new RemoveSlotCondition(a, resourceA.ConditionId));
			}
			if (resourceB != null)
			{
				executions.Add(new RemoveSlotCondition(b, resourceB.ConditionId));
				executions.Add(new SetSlotCondition(a, resourceB.Clone() as SlotCondition));
			}
			if (resourceA != null)
			{
				executions.Add(new SetSlotCondition(b, resourceA.Clone() as SlotCondition));
			}
			return executions;
		}

		/// <summary>
		/// 캐릭터 카드인지 (리더와 액션 카드는 아니다)
		/// </summary>
		public static bool IsCharacterCard(Duel duel, int cardId)
		{
			var cardDesc = Duel.IsLeaderId(cardId) ? null : duel.FindCardDesc(cardId);
			if (cardDesc == null || duel.CardFactory == null)
			{
				return false;
			}
			var cardData = duel.CardFactory.GetCardData(cardDesc);
			return cardData != null && cardData.cardType.IsCharacterCard();
		}

		/// <summary>
		/// 손의 캐릭터 카드 cardId 를 놓으면 전열(가로/세로/대각선)이 완성되는 빈 슬롯과, 그 슬롯이 들어가는 전열의 수 (UI 의 추천 표시).
		/// </summary>
		public static EnumDictionary<SlotEnum, int> GetRecommendRecruitMatchingSlots(Duel duel, PlayerNo playerNo, int cardId)
		{
			var result = new EnumDictionary<SlotEnum, int>();
			var cardDesc = duel.FindCardDesc(cardId);
			var cardData = cardDesc == null ? null : duel.CardFactory.GetCardData(cardDesc);
			if (cardData == null || cardData.cardType.IsCharacterCard() == false)
			{
				return result;
			}
			foreach (var slot in duel.Battlefield.GetEmptySlots().Where(slot => slot.AbleToRecruit()))
			{
				var simulated = duel.Clone() as Duel;
				var character = new Character(simulated.DuelType, simulated.FindCardDesc(cardId), cardData, simulated.CardEnhanceTable.EnhanceTable);
				simulated.Battlefield.RecruitCharacter(slot.SlotEnum, character, false);
				var lineCount = GetBattleLines(simulated, playerNo, true, true, true).Count(line => line.Any(lineSlot => lineSlot.SlotEnum == slot.SlotEnum));
				if (lineCount > 0)
				{
					result[slot.SlotEnum] = lineCount;
				}
			}
			return result;
		}

		/// <summary>
		/// center 를 뺀 모든 슬롯을 center 에서 가까운 순서로.
		/// </summary>
		public static List<SlotDistancePair> GetSlotDistancePairs(Duel duel, Slot center)
		{
			return duel.Battlefield.GetSlotEnumList().Select(slotEnum => duel.Battlefield.GetSlot(slotEnum))
				.Where(slot => slot != center)
				.Select(slot => new SlotDistancePair(center, slot))
				.OrderBy(pair => pair.Distance)
				.ToList();
		}

		#endregion

		#region 전열 공격 (라인)

		/// <summary>
		/// playerNo 의 캐릭터로 가득 찬 줄(가로), 레인(세로), 대각선들. 각 줄은 슬롯 목록.
		/// </summary>
		public static List<List<Slot>> GetBattleLines(Duel duel, PlayerNo playerNo, bool horizontal, bool vertical, bool diagonal)
		{
			var result = new List<List<Slot>>();
			var battlefield = duel.Battlefield;
			Func<IEnumerable<Slot>, bool> isFull = slots => slots.All(slot => slot.GetCharacter() != null && slot.GetCharacter().Controller == playerNo);
			if (horizontal)
			{
				for (var line = 0; line < Battlefield.Row; line++)
				{
					var slots = Enumerable.Range(0, Battlefield.Column).Select(lane => battlefield.GetSlot(Slot.GetSlotEnum(line, lane))).ToList();
					if (isFull(slots)) result.Add(slots);
				}
			}
			if (vertical)
			{
				for (var lane = 0; lane < Battlefield.Column; lane++)
				{
					var slots = Enumerable.Range(0, Battlefield.Row).Select(line => battlefield.GetSlot(Slot.GetSlotEnum(line, lane))).ToList();
					if (isFull(slots)) result.Add(slots);
				}
			}
			if (diagonal)
			{
				for (var startLine = 0; startLine + Battlefield.Column <= Battlefield.Row; startLine++)
				{
					var down = Enumerable.Range(0, Battlefield.Column).Select(i => battlefield.GetSlot(Slot.GetSlotEnum(startLine + i, i))).ToList();
					var up = Enumerable.Range(0, Battlefield.Column).Select(i => battlefield.GetSlot(Slot.GetSlotEnum(startLine + i, Battlefield.Column - 1 - i))).ToList();
					if (isFull(down)) result.Add(down);
					if (isFull(up)) result.Add(up);
				}
			}
			return result;
		}

		/// <summary>
		/// playerNo 의 캐릭터로 가득 찬 줄들에 든 슬롯 (겹치지 않게)
		/// </summary>
		/// <summary>
		/// playerNo 의 캐릭터로 가득 찬 줄(가로/세로/대각선)마다 그 캐릭터들이 상대 리더를 공격한다 (전열 공격, 한 턴에 한 번: BattleLineAttackOccurred).
		/// </summary>
		public static List<IExecution> CreateBattleLineAttackExecutions(Duel duel, PlayerNo playerNo)
		{
			var executions = new List<IExecution> { new SetPlayerFlag(playerNo, PlayerFlag.BattleLineAttackOccurred) };
			var horizontal = DuelCalculator.GetBattleLines(duel, playerNo, true, false, false).Count > 0;
			var vertical = DuelCalculator.GetBattleLines(duel, playerNo, false, true, false).Count > 0;
			var diagonal = DuelCalculator.GetBattleLines(duel, playerNo, false, false, true).Count > 0;
			var attackers = DuelCalculator.GetBattleLines(duel, playerNo, true, true, true)
				.SelectMany(line => line)
				.Select(slot => slot.GetCharacter())
				.GroupBy(character => character.CardId)
				.Select(group => group.First())
				.ToList();
			if (attackers.Count == 0)
			{
				return executions;
			}

			var player = duel.GetPlayer(playerNo);
			var simulated = duel.Clone() as Duel;
			var opponent = simulated.GetPlayer(playerNo.GetOppositePlayerNo());
			var isAttackPlayerFullHp = player.HP >= player.MaxHp;
			var results = new List<CombatPerSlotLeaderResult>();
			var slotExecutions = new List<IExecution>();
			foreach (var attacker in attackers)
			{
				var result = DuelCalculator.AttackLeaderResult(simulated, attacker.CardId, 100);
				foreach (var execution in result.SlotExecutions)
				{
					execution.Execute(simulated);
				}
				results.Add(result);
				slotExecutions.AddRange(result.SlotExecutions);
				if (opponent.HP <= 0)
				{
					break;
				}
			}
			executions.Add(new AllOutAttack(playerNo, results, attackers.Select(character => character.Name).ToList(), opponent.HP <= 0, isAttackPlayerFullHp, true, horizontal, vertical, diagonal));
			executions.AddRange(slotExecutions);
			return executions;
		}

		public static List<Slot> GetMatchedSlots(Duel duel, PlayerNo playerNo, bool horizontal, bool vertical, bool diagonal)
		{
			return GetBattleLines(duel, playerNo, horizontal, vertical, diagonal).SelectMany(line => line).Distinct().ToList();
		}

		public static bool IsBattleLineAttackContainsTargetCharacter(Duel duel, PlayerNo playerNo, int cardId)
		{
			return IsBattleLineAttackContainsTargetCharacter(duel, playerNo, cardId, true, true, true);
		}

		public static bool IsBattleLineAttackContainsTargetCharacter(Duel duel, PlayerNo playerNo, int cardId, bool horizontal, bool vertical, bool diagonal)
		{
			return GetBattleLines(duel, playerNo, horizontal, vertical, diagonal)
				.Any(line => line.Any(slot => slot.GetCharacter().CardId == cardId));
		}

		/// <summary>
		/// playerNo 의 전열 공격이 상대 리더에게 주는 피해: 전열에 든 캐릭터마다 공격력 전부 (TriggerProcessor 의 전열 공격과 같이).
		/// </summary>
		private static int GetBattleLineAttackDamage(Duel duel, PlayerNo playerNo)
		{
			return GetMatchedSlots(duel, playerNo, true, true, true)
				.Select(slot => slot.GetCharacter())
				.Sum(character => character.GetAttack());
		}

		/// <summary>
		/// from 의 캐릭터가 to 로 옮겨 간 뒤(to 의 상대 캐릭터는 쓰러진 것으로 봅니다) 그 캐릭터가 든 전열이 생기는지. damage 는 그때 전열 공격의 피해.
		/// </summary>
		public static bool CanMakeBattleLineAfterMove(this Duel duel, out int damage, SlotEnum from, SlotEnum to)
		{
			damage = 0;
			var simulated = duel.Clone() as Duel;
			var mover = simulated.Battlefield.GetSlot(from).GetCharacter();
			if (mover == null)
			{
				return false;
			}
			if (simulated.Battlefield.GetSlot(to).GetCharacter() != null)
			{
				simulated.Battlefield.RemoveCharacter(to);
			}
			simulated.Battlefield.MoveCharacter(from, to);
			if (IsBattleLineAttackContainsTargetCharacter(simulated, mover.Controller, mover.CardId) == false)
			{
				return false;
			}
			damage = GetBattleLineAttackDamage(simulated, mover.Controller);
			return true;
		}

		/// <summary>
		/// playerNo 의 from 캐릭터가 to 의 상대 캐릭터를 공격하면 어떻게 되는지 (복제본에서 셉니다). 공격할 수 없으면 null.
		/// </summary>
		public static CombatSimulationResult CombatSimulation(this Duel duel, PlayerNo playerNo, SlotEnum from, SlotEnum to)
		{
			var attacker = duel.Battlefield.GetSlot(from).GetCharacter();
			var defender = duel.Battlefield.GetSlot(to).GetCharacter();
			if (attacker == null || defender == null || attacker.Controller != playerNo || defender.Controller == playerNo)
			{
				return null;
			}
			return new CombatSimulationResult(MoveCombatResult(duel, attacker.CardId, defender.CardId, DuelConstant.DefenderCounterRatio, true));
		}

		/// <summary>
		/// playerNo 가 cardDesc 를 slotEnum 에 모집한 뒤의 전열 공격 피해 (그 캐릭터가 전열에 들지 않으면 0). duel 을 바꾸므로 복제본을 넘깁니다.
		/// </summary>
		public static int GetBattleLineAttackDamageAfterRecruit(Duel duel, PlayerNo playerNo, CardDesc cardDesc, SlotEnum slotEnum)
		{
			var cardData = duel.CardFactory.GetCardData(cardDesc);
			var character = new Character(duel.DuelType, cardDesc, cardData, duel.CardEnhanceTable.EnhanceTable);
			duel.Battlefield.RecruitCharacter(slotEnum, character, false);
			if (IsBattleLineAttackContainsTargetCharacter(duel, playerNo, cardDesc.CardId) == false)
			{
				return 0;
			}
			return GetBattleLineAttackDamage(duel, playerNo);
		}

		#endregion

		#region 대상 범위

		/// <summary>
		/// mainTarget 을 대상으로 트리거를 썼을 때 효과가 미치는 슬롯들
		/// </summary>
		public static List<SlotEnum> GetTargetingFilterEffectRange(Duel duel, PlayerNo usePlayerNo, SlotEnum mainTarget, int cardId, TriggerData triggerData)
		{
			var result = new List<SlotEnum> { mainTarget };
			if (triggerData.TargettingData == null || triggerData.TargettingData.IsNontargetting)
			{
				return result;
			}
			var cardDesc = duel.FindCardDesc(cardId);
			var parameters = GetParameters(triggerData, cardDesc == null ? 1 : cardDesc.Level) ?? new Dictionary<string, string>();
			foreach (var target in Targetting.GetTargets(duel, usePlayerNo, null, triggerData.TargettingData, parameters))
			{
				if (target.SlotEnum.HasValue && result.Contains(target.SlotEnum.Value) == false)
				{
					result.Add(target.SlotEnum.Value);
				}
			}
			return result;
		}

		#endregion

		/// <summary>
		/// 듀얼을 winner 의 승리로 바로 끝낸다 (EndDuel 실행과 같은 처리).
		/// </summary>
		public static void EndDuel(Duel duel, PlayerNo winner, DateTime duelEndTime, bool isForceLose)
		{
			duel.EndDuel(winner, duelEndTime, isForceLose);
		}

		#region 역직렬화

		/// <summary>
		/// Json 에 넣지 않는 표(카드, 트리거, 시너지, 강화, 큐브)를 다시 달고, 캐릭터의 CardDesc/CardData 를 다시 잇는다.
		/// </summary>
		public static void WiringAfterDeserialize<T>(ref T duel, ICardFactory cardFactory, TriggerTable triggerTable, SynergyTable synergyTable, CardLevelEnhanceTable cardEnhanceTable, TurnByCosmicFragmentTable turnByCosmicFragmentTable) where T : Duel
		{
			if (duel == null)
			{
				return;
			}
			duel.CardFactory = cardFactory;
			duel.TriggerTable = triggerTable;
			duel.SynergyTable = synergyTable;
			duel.CardEnhanceTable = cardEnhanceTable;
			duel.TurnByCosmicFragmentTable = turnByCosmicFragmentTable;
			var wired = duel;
			wired.Battlefield.ForEachCharacter((slot, character) => {
				character.CardDesc = wired.FindCardDesc(character.CardId);
				character.CardData = cardFactory == null || character.CardDesc == null ? null : cardFactory.GetCardData(character.CardDesc);
			});
		}

		#endregion

		private static void Execute(Duel duel, IEnumerable<IExecution> executions)
		{
			foreach (var execution in executions)
			{
				execution.Execute(duel);
			}
		}
	}
}
