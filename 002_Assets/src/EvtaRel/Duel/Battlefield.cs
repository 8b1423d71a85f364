/*
 * Models the duel board shared by both players as a dictionary of slots keyed by SlotEnum, plus a
 * list of area conditions, both written by Json.NET. A new board creates one slot per index from 0
 * up to GetSize(fieldType) minus one, while the JSON constructor and Clone take a ready-made slot
 * dictionary. Every slot query goes through OrderedSlots, so results come in SlotEnum order and
 * each call builds a fresh list. Characters are looked up by card id, and recruit, move, swap and
 * transform differ in which CharacterFlag they set. Area conditions are either changed directly or
 * turned into RemoveAreaCondition executions for the caller to run.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using EvtaRel.Duel.Execution;
using Melvezo;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace EvtaRel.Duel
{
	/// <summary>
	/// 두 플레이어가 함께 쓰는 전장. 표준 전장은 Row(4) 줄 x Column(3) 레인의 슬롯이고, 슬롯의 주인은 그 위 캐릭터의 Controller 이다.
	/// 섬멸전(Elimination)은 EliminationColumn(4) 줄 x EliminationRow(6) 칸.
	/// </summary>
	public class Battlefield : ICloneable
	{
		/// <summary>
		/// The standard board has 4 x 3 = 12 slots, and a slot's index is line * Column + lane, as
		/// GetLineSlotEnumList computes.
		/// </summary>
		public const int Row = 4;
		public const int Column = 3;
		public const int Size = Row * Column;

		/// <summary>
		/// Line indices 0 to 3 of the standard board, which is the range IsValidLine accepts.
		/// </summary>
		public const int FirstLine = 0;
		public const int SecnondLine = 1;
		public const int ThirdLine = 2;
		public const int FourthLine = 3;

		public const int LeftLane = 0;
		public const int MiddleLane = 1;
		public const int RightLane = 2;

		/// <summary> 번개전(Blitz)도 표준 전장의 줄 수를 쓴다: 첫 줄과 마지막 줄의 슬롯만 끈다 (Battlefield 뷰의 SetSlots) </summary>
		public const int BlitzRow = Row;

		public const int EliminationRow = 6;
		public const int EliminationColumn = 4;
		public const int EliminationMyFrontLane = 1;
		public const int EliminationOpponentFrontLane = 2;

		/// <summary>
		/// Private but still serialized; the dictionary's own order is never relied on, because
		/// OrderedSlots sorts by key.
		/// </summary>
		[JsonProperty]
		private readonly EnumDictionary<SlotEnum, Slot> slots;

		/// <summary>
		/// One Random is shared by all boards, so GetShuffledSlotEnumList locks it: System.Random
		/// is not thread-safe.
		/// </summary>
		private static readonly Random random = new Random();

		public Battlefield(BattlefieldType fieldType)
		{
			FieldType = fieldType;
			slots = new EnumDictionary<SlotEnum, Slot>();
			// The slot count follows the field type: 6 * 4 = 24 for Elimination, 12 for every
			// other type.
			for (var i = 0; i < GetSize(fieldType); i++)
			{
				var slotEnum = i.ConvertIndexToSlotEnum();
				slots.Add(slotEnum, new Slot(slotEnum));
			}
			AreaConditions = new List<AreaCondition>();
		}

		[JsonConstructor]
		public Battlefield(BattlefieldType fieldType, EnumDictionary<SlotEnum, Slot> slots, List<AreaCondition> areaConditions)
		{
			FieldType = fieldType;
			// The given dictionary is stored as is, so BattlefieldSize is whatever it holds; a
			// null condition list becomes an empty one so that later Add and Where calls have a
			// list to work on.
			this.slots = slots;
			AreaConditions = areaConditions ?? new List<AreaCondition>();
		}

		[JsonProperty, JsonConverter(typeof(StringEnumConverter))]
		public BattlefieldType FieldType { get; private set; }

		[JsonProperty]
		public List<AreaCondition> AreaConditions { get; private set; }

		/// <summary>
		/// Only the type changes and the slots built for the old type stay, so BattlefieldRow and
		/// BattlefieldColumn change while BattlefieldSize does not.
		/// </summary>
		public void SetBattlefieldType(BattlefieldType fieldType)
		{
			FieldType = fieldType;
		}

		[JsonIgnore]
		public int BattlefieldSize { get { return slots.Count; } }

		/// <summary>
		/// 이 전장의 줄 수
		/// </summary>
		[JsonIgnore]
		public int BattlefieldRow { get { return FieldType == BattlefieldType.Elimination ? EliminationColumn : Row; } }

		/// <summary>
		/// 이 전장의 한 줄의 칸 수
		/// </summary>
		[JsonIgnore]
		public int BattlefieldColumn { get { return FieldType == BattlefieldType.Elimination ? EliminationRow : Column; } }

		public static int GetSize(BattlefieldType fieldType)
		{
			return fieldType == BattlefieldType.Elimination ? EliminationRow * EliminationColumn : Size;
		}

		#region Slot

		public Slot GetSlot(SlotEnum slotEnum)
		{
			return slots[slotEnum];
		}

		public EnumDictionary<SlotEnum, Slot> GetSlots()
		{
			// This returns the board's own dictionary, so any change a caller makes to it changes
			// this board.
			return slots;
		}

		public List<SlotEnum> GetSlotEnumList()
		{
			return slots.Keys.OrderBy(slotEnum => slotEnum).ToList();
		}

		/// <summary>
		/// 표준 전장의 line 번째 줄의 슬롯들 (레인 순)
		/// </summary>
		public static List<SlotEnum> GetLineSlotEnumList(int line)
		{
			var list = new List<SlotEnum>();
			for (var lane = 0; lane < Column; lane++)
			{
				list.Add((line * Column + lane).ConvertIndexToSlotEnum());
			}
			return list;
		}

		public List<SlotEnum> GetShuffledSlotEnumList()
		{
			var list = GetSlotEnumList();
			lock (random)
			{
				// Fisher–Yates shuffle: each position i, from the end down, swaps with a random j
				// in 0..i, which makes every order equally likely.
				for (var i = list.Count - 1; i > 0; i--)
				{
					var j = random.Next(i + 1);
					var temp = list[i];
					list[i] = list[j];
					list[j] = temp;
				}
			}
			return list;
		}

		public void ForEachSlot(Action<Slot> action)
		{
			foreach (var slotEnum in GetSlotEnumList())
			{
				action(slots[slotEnum]);
			}
		}

		public void ForEachCharacter(Action<Slot, Character> action)
		{
			// GetCharacterSlots returns a finished list, so the action may move or remove
			// characters without disturbing this loop.
			foreach (var slot in GetCharacterSlots())
			{
				action(slot, slot.GetCharacter());
			}
		}

		public void ForEachCharacter(PlayerNo playerNo, Action<Slot, Character> action)
		{
			foreach (var slot in GetCharacterSlots(playerNo))
			{
				action(slot, slot.GetCharacter());
			}
		}

		public Slot FindSlot(int cardId)
		{
			// Returns the first match in SlotEnum order, or null when no slot holds that card.
			return OrderedSlots().FirstOrDefault(slot => slot.GetCharacter() != null && slot.GetCharacter().CardId == cardId);
		}

		public List<Slot> FindSlots(string characterName)
		{
			return OrderedSlots().Where(slot => slot.GetCharacter() != null && slot.GetCharacter().Name == characterName).ToList();
		}

		public List<Slot> FindSlots(PlayerNo playerNo, string characterName)
		{
			// FindSlots only returns occupied slots, so GetCharacter() is never null here.
			return FindSlots(characterName).Where(slot => slot.GetCharacter().Controller == playerNo).ToList();
		}

		public Character FindCharacter(int cardId)
		{
			var slot = FindSlot(cardId);
			return slot == null ? null : slot.GetCharacter();
		}

		public List<Slot> GetCharacterSlots()
		{
			return OrderedSlots().Where(slot => slot.GetCharacter() != null).ToList();
		}

		public List<Slot> GetCharacterSlots(PlayerNo playerNo)
		{
			return GetCharacterSlots().Where(slot => slot.GetCharacter().Controller == playerNo).ToList();
		}

		public List<Slot> GetFilledSlots(PlayerNo playerNo)
		{
			// Same result as GetCharacterSlots(playerNo).
			return GetCharacterSlots(playerNo);
		}

		/// <summary>
		/// playerNo 가 조종하는 캐릭터들을 서 있는 슬롯별로.
		/// </summary>
		public EnumDictionary<SlotEnum, Character> GetSlotEnumCharacterPair(PlayerNo playerNo)
		{
			var pairs = new EnumDictionary<SlotEnum, Character>();
			foreach (Slot slot in GetCharacterSlots(playerNo))
			{
				// Each slot appears once in GetCharacterSlots, so Add never sees a duplicate key.
				pairs.Add(slot.SlotEnum, slot.GetCharacter());
			}
			return pairs;
		}

		public List<Slot> GetCharacterNotExistSlots()
		{
			return OrderedSlots().Where(slot => slot.GetCharacter() == null).ToList();
		}

		public List<Slot> GetEmptySlots()
		{
			// Filters on Slot.IsEmpty, whereas GetCharacterNotExistSlots above tests only for a
			// missing character.
			return OrderedSlots().Where(slot => slot.IsEmpty()).ToList();
		}

		/// <summary>
		/// 코스믹 큐브가 떨어진 슬롯들과 그 슬롯에 쌓인 큐브 조각 수.
		/// </summary>
		public EnumDictionary<SlotEnum, int> FindCosmicCubeSlot()
		{
			var cubeSlots = new EnumDictionary<SlotEnum, int>();
			foreach (var slot in OrderedSlots())
			{
				slot.ForeachSlotCondition(condition =>
				{
					var cube = condition as CosmicCubeCondition;
					if (cube == null)
						return;

					int count;
					// TryGetValue leaves count at 0 for a slot not yet in the map, so the first
					// cube starts the sum. For example, cubes of 2 and 3 shards on one slot give
					// 5. Slots without any cube are absent from the result.
					cubeSlots.TryGetValue(slot.SlotEnum, out count);
					cubeSlots[slot.SlotEnum] = count + cube.ShardCount;
				});
			}
			return cubeSlots;
		}

		public List<Slot> GetEmptySlotsWithOutFlag(SlotFlag flag)
		{
			return GetEmptySlots().Where(slot => slot.HasFlag(flag) == false).ToList();
		}

		/// <summary>
		/// 섬멸전 전장의 한 줄(lane)에 있는 슬롯들
		/// </summary>
		public List<Slot> GetEliminationLaneSlots(int lane)
		{
			// The lane is Index / 6: indices 0–5 are lane 0, 6–11 are lane 1, and index 13 falls
			// in lane 2.
			return OrderedSlots().Where(slot => slot.Index / EliminationRow == lane).ToList();
		}

		public List<Slot> GetEliminationLaneCharacterSlots(int lane)
		{
			return GetEliminationLaneSlots(lane).Where(slot => slot.GetCharacter() != null).ToList();
		}

		public List<Slot> GetEliminationLaneEmptySlots(int lane)
		{
			return GetEliminationLaneSlots(lane).Where(slot => slot.GetCharacter() == null).ToList();
		}

		/// <summary>
		/// slotEnum 을 지나는 줄과 레인
		/// </summary>
		public List<List<Slot>> GetAllLines(SlotEnum slotEnum)
		{
			// The first list is the slot's line and the second is its lane; both include the slot
			// itself.
			return new List<List<Slot>> {
				OrderedSlots().Where(slot => slot.GetLine() == slotEnum.GetLine()).ToList(),
				OrderedSlots().Where(slot => slot.GetLane() == slotEnum.GetLane()).ToList(),
			};
		}

		/// <summary>
		/// line 번째 가로줄의 슬롯들
		/// </summary>
		public List<Slot> GetLineSlots(int line)
		{
			return OrderedSlots().Where(slot => slot.GetLine() == line).ToList();
		}

		/// <summary>
		/// 모든 줄과 모든 레인
		/// </summary>
		public List<List<Slot>> GetAllLines()
		{
			var lines = new List<List<Slot>>();
			// The counts come from the standard Row and Column, so the result is 4 line lists
			// followed by 3 lane lists.
			for (var line = 0; line < Row; line++)
			{
				lines.Add(OrderedSlots().Where(slot => slot.GetLine() == line).ToList());
			}
			for (var lane = 0; lane < Column; lane++)
			{
				lines.Add(OrderedSlots().Where(slot => slot.GetLane() == lane).ToList());
			}
			return lines;
		}

		public List<Slot> GetSurroundSlots(SlotEnum slotEnum)
		{
			return OrderedSlots().Where(slot => slotEnum.IsNeighbor(slot.SlotEnum)).ToList();
		}

		public List<Slot> GetNearSlots(Slot centerSlot)
		{
			// Uses SlotEnum.IsCrossNeighbor, where GetSurroundSlots above uses IsNeighbor.
			return OrderedSlots().Where(slot => centerSlot.SlotEnum.IsCrossNeighbor(slot.SlotEnum)).ToList();
		}

		public bool IsNeighborSlot(Slot a, Slot b)
		{
			return a.SlotEnum.IsNeighbor(b.SlotEnum);
		}

		#endregion

		#region Character

		/// <summary>
		/// 캐릭터를 슬롯에 놓는다. isMoved 이면 이동으로 들어온 것.
		/// </summary>
		public void RecruitCharacter(SlotEnum slotEnum, Character character, bool isMoved)
		{
			var slot = GetSlot(slotEnum);
			slot.SetCharacter(character);
			if (isMoved == false)
			{
				// Only a fresh recruit gets JustEntered; a character arriving by a move does not
				// get it here.
				character.SetFlag(CharacterFlag.JustEntered);
			}
		}

		public Character RemoveCharacter(SlotEnum slotEnum)
		{
			var slot = GetSlot(slotEnum);
			// The character is read before the slot is cleared so it can be returned; it is null
			// if the slot was empty.
			var character = slot.GetCharacter();
			slot.RemoveCharacter();
			return character;
		}

		public Character RemoveCharacter(int cardId)
		{
			var slot = FindSlot(cardId);
			// Returns null when the card is not on the board.
			return slot == null ? null : RemoveCharacter(slot.SlotEnum);
		}

		/// <summary>
		/// 변신: 슬롯의 캐릭터를 바꿔 놓는다. 새로 모집한 것이 아니므로 등장 표시는 붙이지 않는다.
		/// </summary>
		public void TransformCharacter(SlotEnum slotEnum, Character character)
		{
			GetSlot(slotEnum).SetCharacter(character);
		}

		/// <summary>
		/// cardId 를 조종하는 플레이어의 상대 캐릭터가 있는 슬롯들
		/// </summary>
		public List<Slot> FindEnemyCharacterSlots(int cardId)
		{
			var slot = FindSlot(cardId);
			if (slot == null)
			{
				return new List<Slot>();
			}
			// The result is empty when the card is not on the board; otherwise it holds the slots
			// of the opposite player's characters.
			return GetCharacterSlots(slot.GetCharacter().Controller.GetOppositePlayerNo());
		}

		/// <summary>
		/// cardId 의 주위(이웃) 슬롯 가운데 캐릭터가 있는 슬롯들
		/// </summary>
		public List<Slot> FindSurroundCharacter(int cardId)
		{
			var slot = FindSlot(cardId);
			if (slot == null)
			{
				return new List<Slot>();
			}
			return GetSurroundSlots(slot.SlotEnum).Where(surround => surround.GetCharacter() != null).ToList();
		}

		public List<Slot> FindSurroundAllyCharacter(int cardId)
		{
			// If the card is not on the board, controller is null, but FindSurroundCharacter then
			// returns an empty list, so the result is empty too.
			var controller = FindCharacter(cardId)?.Controller;
			return FindSurroundCharacter(cardId).Where(slot => slot.GetCharacter().Controller == controller).ToList();
		}

		public List<Slot> FindSurroundEnemyCharacter(int cardId)
		{
			var controller = FindCharacter(cardId)?.Controller;
			return FindSurroundCharacter(cardId).Where(slot => slot.GetCharacter().Controller != controller).ToList();
		}

		/// <summary>
		/// cardId 의 주위 슬롯 가운데 캐릭터가 없거나 상대 캐릭터가 있는 슬롯들 (그 캐릭터가 옮겨 갈 수 있는 곳)
		/// </summary>
		public List<Slot> FindSurroundEnemyAndEmptySlots(int cardId)
		{
			var slot = FindSlot(cardId);
			if (slot == null)
			{
				return new List<Slot>();
			}
			var controller = slot.GetCharacter().Controller;
			// Keeps neighbour slots with no character or with a character whose controller differs
			// from the mover's.
			return GetSurroundSlots(slot.SlotEnum).Where(surround => surround.GetCharacter() == null || surround.GetCharacter().Controller != controller).ToList();
		}

		/// <summary>
		/// cardId 의 주위 슬롯 가운데 자원(코스믹 큐브)이 놓인 슬롯들
		/// </summary>
		public List<Slot> FindSurroundResourceSlots(int cardId)
		{
			var slot = FindSlot(cardId);
			if (slot == null)
			{
				return new List<Slot>();
			}
			return GetSurroundSlots(slot.SlotEnum).Where(surround => surround.HasResource()).ToList();
		}

		public static bool IsValidLine(int line)
		{
			// Checks only against the standard Row of 4.
			return line >= FirstLine && line < Row;
		}

		public void MoveCharacter(SlotEnum from, SlotEnum to)
		{
			// from must hold a character, because the Moved flag is set on the removed one.
			// Removal comes first, so from is empty before to is filled.
			var character = RemoveCharacter(from);
			GetSlot(to).SetCharacter(character);
			character.SetFlag(CharacterFlag.Moved);
		}

		public void SwapCharacter(SlotEnum a, SlotEnum b)
		{
			var slotA = GetSlot(a);
			var slotB = GetSlot(b);
			var characterA = slotA.GetCharacter();
			var characterB = slotB.GetCharacter();
			// Both characters are read and both slots cleared before refilling, so neither
			// assignment overwrites the other, and an empty side simply moves the other character.
			// Unlike MoveCharacter, no flag is set.
			slotA.RemoveCharacter();
			slotB.RemoveCharacter();
			if (characterB != null)
			{
				slotA.SetCharacter(characterB);
			}
			if (characterA != null)
			{
				slotB.SetCharacter(characterA);
			}
		}

		public void SwapCharacter(int cardIdA, int cardIdB)
		{
			var slotA = FindSlot(cardIdA);
			var slotB = FindSlot(cardIdB);
			// Does nothing unless both cards are on the board.
			if (slotA != null && slotB != null)
			{
				SwapCharacter(slotA.SlotEnum, slotB.SlotEnum);
			}
		}

		#endregion

		#region AreaCondition

		public void AddAreaCondition(AreaCondition condition)
		{
			AreaConditions.Add(condition);
		}

		public void RemoveAreaCondition(int conditionId)
		{
			// Removes every condition with that id, not just the first.
			AreaConditions.RemoveAll(condition => condition.ConditionId == conditionId);
		}

		/// <summary>
		/// sourceCardId 가 건 영역 상태들을 지우는 Execution
		/// </summary>
		public List<IExecution> CreateRemoveAreaConditionExecution(int sourceCardId)
		{
			// Returns executions instead of removing anything, so AreaConditions stays unchanged
			// until the caller runs them.
			return AreaConditions.Where(condition => condition.SourceId == sourceCardId)
				.Select(condition => (IExecution)new RemoveAreaCondition(condition.ConditionId))
				.ToList();
		}

		public AreaCondition FindAreaConditionByConditionId(int conditionId)
		{
			return AreaConditions.FirstOrDefault(condition => condition.ConditionId == conditionId);
		}

		public void ForeachAreaCondition(Action<AreaCondition> action)
		{
			// Loops over a copy, so the action may add or remove area conditions while it runs.
			foreach (var condition in AreaConditions.ToList())
			{
				action(condition);
			}
		}

		#endregion

		public object Clone()
		{
			// Fills a new dictionary and a new list with each element's Clone, then uses the JSON
			// constructor so that no fresh slots are created.
			var clonedSlots = new EnumDictionary<SlotEnum, Slot>();
			foreach (var pair in slots)
			{
				clonedSlots.Add(pair.Key, pair.Value.Clone() as Slot);
			}
			var clonedConditions = AreaConditions.Select(condition => condition.Clone() as AreaCondition).ToList();
			return new Battlefield(FieldType, clonedSlots, clonedConditions);
		}

		private IEnumerable<Slot> OrderedSlots()
		{
			// Sorting by key makes the result order of every query independent of the dictionary's
			// own order, for example after deserialization; the sort is re-run lazily on each
			// call.
			return slots.OrderBy(pair => pair.Key).Select(pair => pair.Value);
		}
	}
}
