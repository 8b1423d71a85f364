/*
 * Runtime state of a recruited character: base and current stats, conditions, flags, combat
 * results, a knockout reason and shields. The first constructor derives base HP and attack from
 * card data plus a level enhancement sum. The JsonConstructor restores saved values without
 * CardDesc or CardData, and the Controller, Owner, RecruitCount, IsToken and CardCost accessors
 * throw NullReferenceException until those are relinked. Clone deep-copies conditions, flags and
 * shields but shares CardDesc and CardData. SetHP, SetMaxHp and SetAttack keep Hp at most MaxHP
 * and Attack at least 0; SetBaseHP moves both HP values by the same difference.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using EvtaRel.Data;
using Newtonsoft.Json;

namespace EvtaRel.Duel
{
	/// <summary>
	/// 슬롯에 모집된 캐릭터. 카드(CardDesc)와 카드 데이터에서 기본 공격력/HP 를 받고, 상태(Condition)와 플래그를 가진다.
	/// CardDesc 와 CardData 는 직렬화하지 않고 역직렬화 뒤 다시 연결한다.
	/// </summary>
	public class Character : ICloneable
	{
		/// <summary>
		/// Conditions stay in the order they were added. ReverseForeachCondition relies on that
		/// order to visit the newest first.
		/// </summary>
		[JsonProperty]
		private readonly List<Condition> conditions;

		/// <summary>
		/// HasFlag checks only whether a key is present. The int holds extra data, such as the slot
		/// indices written by SetCharacterMoveFlag.
		/// </summary>
		[JsonProperty]
		private readonly Dictionary<CharacterFlag, int> flags;

		public Character(DuelType duelType, CardDesc cardDesc, CardData cardData, Dictionary<CardRarity, List<int>> enhanceTable)
		{
			CardDesc = cardDesc;
			CardData = cardData;
			CardId = cardDesc.CardId;
			Name = cardDesc.Name;
			Level = cardDesc.Level;

			BaseHp = CalculateBaseHp(duelType, cardDesc, cardData, enhanceTable);
			BaseAttack = CalculateBaseAttack(duelType, cardDesc, cardData, enhanceTable);
			// A new character starts at full HP with its base attack and Turn 0.
			MaxHP = BaseHp;
			Hp = BaseHp;
			Attack = BaseAttack;
			Turn = 0;

			conditions = new List<Condition>();
			flags = new Dictionary<CharacterFlag, int>();
		}

		[JsonConstructor]
		public Character(int cardId, string name, int level, int baseHp, int baseAttack, int maxHP, int hp, int attack, int turn,
			List<Condition> conditions, Dictionary<CharacterFlag, int> flags, CombatCharacterResult engageResult, CharacterAttackedResult attackedResult, PlayerNo? knockoutedPlayerNo)
		{
			CardId = cardId;
			Name = name;
			Level = level;
			BaseHp = baseHp;
			BaseAttack = baseAttack;
			MaxHP = maxHP;
			Hp = hp;
			Attack = attack;
			Turn = turn;
			this.conditions = conditions ?? new List<Condition>();
			this.flags = flags ?? new Dictionary<CharacterFlag, int>();
			EngageResult = engageResult;
			AttackedResult = attackedResult;
			KnockoutedPlayerNo = knockoutedPlayerNo;
		}

		private Character(Character other)
		{
			CardDesc = other.CardDesc;
			CardData = other.CardData;
			CardId = other.CardId;
			Name = other.Name;
			Level = other.Level;
			BaseHp = other.BaseHp;
			BaseAttack = other.BaseAttack;
			MaxHP = other.MaxHP;
			Hp = other.Hp;
			Attack = other.Attack;
			Turn = other.Turn;
			// Each condition is cloned, so changing ElapsedTurn on a clone leaves the source
			// character's conditions untouched.
			conditions = other.conditions.Select(condition => (Condition)condition.Clone()).ToList();
			flags = new Dictionary<CharacterFlag, int>(other.flags);
			EngageResult = other.EngageResult;
			AttackedResult = other.AttackedResult;
			KnockoutedPlayerNo = other.KnockoutedPlayerNo;
			KoReason = other.KoReason;
			// OverrideDuration is not copied, so a clone starts with it false.
			Shields = new Dictionary<int, bool>(other.Shields);
		}

		[JsonProperty]
		public int CardId { get; private set; }

		[JsonProperty]
		public string Name { get; private set; }

		[JsonProperty]
		public int Level { get; private set; }

		[JsonProperty]
		public int BaseHp { get; private set; }

		[JsonProperty]
		public int BaseAttack { get; private set; }

		[JsonProperty]
		public int MaxHP { get; private set; }

		/// <summary>
		/// Hp and Attack are private so that they change only through the setters below, which
		/// apply the clamps.
		/// </summary>
		[JsonProperty]
		private int Hp { get; set; }

		[JsonProperty]
		private int Attack { get; set; }

		/// <summary>
		/// 필드에 나온 뒤 지난 턴 수. 모집된 턴은 0.
		/// </summary>
		[JsonProperty]
		public int Turn { get; set; }

		[JsonProperty]
		public CombatCharacterResult EngageResult { get; set; }

		[JsonProperty]
		public CharacterAttackedResult AttackedResult { get; set; }

		[JsonProperty]
		public PlayerNo? KnockoutedPlayerNo { get; set; }

		/// <summary>
		/// OverrideDuration is JsonIgnore, so it is false after deserialization.
		/// </summary>
		[JsonIgnore]
		public bool OverrideDuration { get; set; }

		/// <summary>
		/// 역직렬화 뒤 DuelCalculator.WiringAfterDeserialize 가 다시 연결한다.
		/// </summary>
		[JsonIgnore]
		public CardDesc CardDesc { get; set; }

		[JsonIgnore]
		public CardData CardData { get; set; }

		[JsonIgnore]
		public PlayerNo Controller { get { return CardDesc.Controller; } }

		[JsonIgnore]
		public PlayerNo Owner { get { return CardDesc.Owner; } }

		[JsonIgnore]
		public int RecruitCount { get { return CardDesc.RecruitCount; } }

		[JsonIgnore]
		public bool IsToken { get { return CardDesc.IsToken; } }

		[JsonIgnore]
		public int CardCost { get { return CardDesc.CardCost; } }

		public bool IsTriggerUsable()
		{
			return CardDesc.IsTriggerUsable;
		}

		public int GetCardID() { return CardId; }

		public string GetCardName() { return Name; }

		public PlayerNo GetController() { return Controller; }

		public PlayerNo GetOwner() { return Owner; }

		public int GetHp() { return Hp; }

		public int GetAttack() { return Attack; }

		/// <summary>
		/// The duel argument is not read, so this returns the same value as GetAttack().
		/// </summary>
		public int GetAttack(Duel duel) { return Attack; }

		public void SetHP(int hp)
		{
			// Hp is capped at MaxHP but has no lower bound. SetHP(-3) stores -3, and
			// CombatSimulationResult treats Hp <= 0 as dead.
			Hp = Math.Min(hp, MaxHP);
		}

		public void SetMaxHp(int maxHp)
		{
			MaxHP = maxHp;
			// Lowering MaxHP below the current Hp pulls Hp down to it. Raising MaxHP leaves Hp
			// where it was.
			if (Hp > MaxHP)
			{
				Hp = MaxHP;
			}
		}

		public void SetAttack(int attack)
		{
			// Negative attack is floored at 0.
			Attack = Math.Max(0, attack);
		}

		/// <summary>
		/// 기본 HP 를 바꾸면 최대 HP 와 현재 HP 도 같은 만큼 바뀐다.
		/// </summary>
		public void SetBaseHP(int baseHp)
		{
			// For example, raising BaseHp from 10 to 12 moves MaxHP from 15 to 17 and Hp from 8 to
			// 10. Lowering it can push Hp to 0 or below, since no clamp is applied here.
			var diff = baseHp - BaseHp;
			BaseHp = baseHp;
			MaxHP += diff;
			Hp += diff;
		}

		public void SetBaseAttack(int baseAttack)
		{
			var diff = baseAttack - BaseAttack;
			BaseAttack = baseAttack;
			// The change goes through SetAttack's 0 floor. With base 4 and attack 2, setting base
			// 1 gives attack 0, and setting base 4 again gives 3, not 2.
			SetAttack(Attack + diff);
		}

		/// <summary>
		/// 대기 상태인지 (대기 중인 캐릭터는 공격하지 않는다)
		/// </summary>
		public bool IsStandby()
		{
			return HasFlag(CharacterFlag.ProcessStandBy);
		}

		/// <summary>
		/// 쌓는 상태(StackCondition)가 최대치까지 찼는지
		/// </summary>
		public bool IsCharged()
		{
			// Only the first StackCondition is checked. Without a StackMaxCount it never counts as
			// charged.
			var stack = GetCondition<StackCondition>();
			return stack != null && stack.StackMaxCount.HasValue && stack.StackCount >= stack.StackMaxCount.Value;
		}

		public bool CanAttack()
		{
			// An attack of 0 blocks attacking even when CanNotAttack is not set.
			return GetAttack() > 0 && !HasFlag(CharacterFlag.CanNotAttack);
		}

		public bool IsMovableByTrigger()
		{
			return !HasFlag(CharacterFlag.CanNotMove);
		}

		public void SetCharacterMoveFlag(int beforeIndex, int afterIndex)
		{
			// Overwrites any earlier move data, so only the latest move's indices are kept.
			flags[CharacterFlag.Moved] = 1;
			flags[CharacterFlag.BeforeIndex] = beforeIndex;
			flags[CharacterFlag.AfterIndex] = afterIndex;
		}

		#region Flag

		public void SetFlag(CharacterFlag flag, int value = 1)
		{
			flags[flag] = value;
		}

		public void UnsetFlag(CharacterFlag flag)
		{
			// UnsetFlag and RemoveFlag behave the same. Removing a missing flag does nothing.
			flags.Remove(flag);
		}

		public void RemoveFlag(CharacterFlag flag)
		{
			flags.Remove(flag);
		}

		public bool HasFlag(CharacterFlag flag)
		{
			return flags.ContainsKey(flag);
		}

		public Dictionary<CharacterFlag, int> GetFlags()
		{
			// This is the live dictionary, not a copy, so callers' changes affect the character.
			return flags;
		}

		#endregion

		#region Condition

		public void SetConditon(Condition condition)
		{
			// Duplicates are not checked. Two conditions with one id can coexist, and
			// RemoveCondition drops all of them.
			conditions.Add(condition);
		}

		public void RemoveCondition(int conditionId)
		{
			conditions.RemoveAll(condition => condition.ConditionId == conditionId);
		}

		public Condition FindConditionById(int conditionId)
		{
			return conditions.FirstOrDefault(condition => condition.ConditionId == conditionId);
		}

		public T GetCondition<T>() where T : Condition
		{
			// OfType also matches subclasses of T, and the first match in added order wins.
			return conditions.OfType<T>().FirstOrDefault();
		}

		public bool HasCondition<T>() where T : Condition
		{
			return GetCondition<T>() != null;
		}

		public List<Condition> GetConditionList()
		{
			// This is the live list, not a copy.
			return conditions;
		}

		public void ForeachCondition(Action<Condition> action)
		{
			// The loop walks a snapshot, so the action may add or remove conditions without
			// breaking it.
			foreach (var condition in conditions.ToList())
			{
				action(condition);
			}
		}

		/// <summary>
		/// 나중에 붙은 상태부터 거꾸로 돈다.
		/// </summary>
		public void ReverseForeachCondition(Action<Condition> action)
		{
			// The loop walks a reversed snapshot, so the newest condition is visited first and the
			// list may change during the loop.
			foreach (var condition in Enumerable.Reverse(conditions.ToList()))
			{
				action(condition);
			}
		}

		public void SetConditionElapsedTurn(int conditionId, int turn)
		{
			var condition = FindConditionById(conditionId);
			if (condition != null)
			{
				// An unknown id is ignored silently.
				condition.ElapsedTurn = turn;
			}
		}

		#endregion

		public object Clone()
		{
			return new Character(this);
		}

		/// <summary>
		/// 카드 데이터의 HP 에 카드 레벨 강화치를 더한 기본 HP
		/// </summary>
		public static int CalculateBaseHp(DuelType duelType, CardDesc cardDesc, CardData cardData, Dictionary<CardRarity, List<int>> enhanceTable)
		{
			// Base HP and base attack get the same level enhancement, taken from one table per
			// rarity.
			return cardData.hp + GetLevelEnhance(cardData.rarity, cardDesc.Level, enhanceTable);
		}

		/// <summary>
		/// 카드 데이터의 공격력에 카드 레벨 강화치를 더한 기본 공격력
		/// </summary>
		public static int CalculateBaseAttack(DuelType duelType, CardDesc cardDesc, CardData cardData, Dictionary<CardRarity, List<int>> enhanceTable)
		{
			return cardData.atk + GetLevelEnhance(cardData.rarity, cardDesc.Level, enhanceTable);
		}

		/// <summary>
		/// 카드 레벨에 따른 강화치. 희귀도별 표의 (레벨 - 1) 번째까지를 더한다.
		/// </summary>
		private static int GetLevelEnhance(CardRarity rarity, int level, Dictionary<CardRarity, List<int>> enhanceTable)
		{
			List<int> table;
			if (enhanceTable == null || rarity == null || enhanceTable.TryGetValue(rarity, out table) == false)
			{
				return 0;
			}
			// With a table [2,3,5] and level 3, Take(2) adds 5. Level 1 or lower adds 0, and a
			// level above the table's length adds the whole table. A missing table or null rarity
			// adds 0.
			return table.Take(Math.Max(0, level - 1)).Sum();
		}

		// 기절한 까닭 (SetCharacterKnockoutReason 이 설정)
		[JsonProperty]
		public CharacterKnockoutReason KoReason { get; set; }

		// 방어막 id 별로 지금 막을 수 있는지 (SetCharacterShield 가 설정)
		[JsonProperty]
		public Dictionary<int, bool> Shields { get; private set; } = new Dictionary<int, bool>();

		public void SetShield(int shieldId, bool isAvailable)
		{
			// A later call for the same shieldId overwrites the earlier availability.
			Shields[shieldId] = isAvailable;
		}
	}
}
