/*
 * Models one battlefield cell: which slot it is, the character standing on it, flag rules for
 * recruiting and moving, and an ordered list of slot conditions such as resource cubes, shields
 * and locks. A characterChanged marker is set whenever the occupant is set or removed and is
 * cleared only by CharacterChangeProcessed, so callers can detect occupancy changes.
 * SlotConditionFactory builds conditions from string parameters and wraps adding or removing them
 * into execution lists for the duel. SlotDistancePair caches the distance between two slots so it
 * can be compared with a tolerance.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace EvtaRel.Duel
{
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using Melvezo;
    using EvtaRel.Data;
    using EvtaRel.Duel.Execution;

    public class Slot : ICloneable
    {
        /// <summary>
        /// Starts true from every constructor except the copy constructor, which keeps the source's
        /// value; it has no JsonProperty, so a deserialized slot always begins marked as changed.
        /// </summary>
        private bool characterChanged;

        [JsonProperty, JsonConverter(typeof(StringEnumConverter))]
        public readonly SlotEnum SlotEnum;
        /// <summary>
        /// Private, but marked JsonProperty so the occupant is serialized; read it through
        /// GetCharacter.
        /// </summary>
        [JsonProperty] private Character character;
        [JsonProperty(ItemConverterType=typeof(StringEnumConverter))]
        public List<SlotFlag> Flags { get; private set; }
        /// <summary>
        /// Kept in insertion order, except that CosmicCubeCondition entries go to the front (see
        /// SetSlotCondition).
        /// </summary>
        public readonly List<SlotCondition> SlotConditions;

        public Slot(SlotEnum slotEnum, Character character = null)
        {
            this.SlotEnum = slotEnum;
            this.character = character;
            this.SlotConditions = new System.Collections.Generic.List<SlotCondition>();
            Flags = new List<SlotFlag>();
            UpdateCharacterChanged();
        }

        [JsonConstructor]
        public Slot(SlotEnum slotEnum, Character character, List<SlotFlag> flags, List<SlotCondition> slotConditions)
        {
            this.SlotEnum = slotEnum;
            this.character = character;
            // Null collections from JSON fall back to empty lists, so later Contains and Any calls
            // don't throw.
            Flags = flags ?? new List<SlotFlag>();
            SlotConditions = slotConditions ?? new List<SlotCondition>();
            UpdateCharacterChanged();
        }

        public Slot(Slot slot)
        {
            SlotEnum = slot.SlotEnum;

            if (slot.GetCharacter() != null)
            {
                character = slot.GetCharacter().Clone() as Character;
            }
            else
            {
                character = null;
            }

            // Flags go into a fresh list through SetFlagList, so later flag changes on either slot
            // stay separate.
            Flags = new List<SlotFlag>();
            SetFlagList(slot.Flags);
            SlotConditions = slot.SlotConditions.Clone() as List<SlotCondition>;
            characterChanged = slot.characterChanged;
        }

        public PlayerNo PlayerNo
        {
            get
            {
                // An empty slot reports PlayerNo.Neutral; otherwise the owner is the occupant's
                // Controller.
                return character == null ? PlayerNo.Neutral : character.Controller;
            }
        }

        public int Index
        {
            get
            {
                return SlotEnum.GetIndex();
            }
        }

        public Character GetCharacter()
        {
            return character;
        }

        public void SetCharacter(Character inputCharacter)
        {
            // Passing null empties the slot like RemoveCharacter; a non-null character is tagged
            // JustSlotEntered, and either way the slot is marked changed.
            character = inputCharacter;

            if (inputCharacter != null)
            {
                inputCharacter.SetFlag(CharacterFlag.JustSlotEntered);
            }

            UpdateCharacterChanged();
        }

        public void RemoveCharacter()
        {
            character = null;
            UpdateCharacterChanged();
        }

        public int GetLane()
        {
            return SlotEnum.GetLane();
        }

        public int GetLine()
        {
            return SlotEnum.GetLine();
        }

        public void SetSlotCondition(SlotCondition slotCondition)
        {
            // Cube conditions go first so that lookups returning the first match, such as
            // GetResourceCondition and FindCondition, reach them before anything else; for
            // example, adding a shield and then a cube gives [Cube, Shield].
            if (slotCondition is CosmicCubeCondition)
            {
                SlotConditions.Insert(0, slotCondition);
            }
            else
            {
                SlotConditions.Add(slotCondition);
            }
        }

        public void ForeachSlotCondition(Action<SlotCondition> action)
        {
            foreach (var slotCondition in SlotConditions)
            {
                action(slotCondition);
            }
        }

        public void SetConditionElapsedTurn(int conditionId, int turn)
        {
            // An unknown conditionId is silently ignored, both here and in RemoveSlotCondition.
            var target = FindConditionById(conditionId);
            if (target != null)
            {
                target.ElapsedTurn = turn;
            }
        }

        public void RemoveSlotCondition(int conditionId)
        {
            var target = FindConditionById(conditionId);
            if (target != null)
            {
                SlotConditions.Remove(target);
            }
        }

        public SlotCondition FindConditionById(int conditionId)
        {
            // Returns the first condition with the id, or null when none matches.
            foreach (var condition in SlotConditions)
            {
                if (condition.ConditionId == conditionId)
                {
                    return condition;
                }
            }
            return null;
        }

        public T FindCondition<T>() where T : SlotCondition
        {
            foreach(var condition in SlotConditions)
            {
                var result = condition as T;
                if (result != null)
                {
                    return result;
                }
            }
            return default(T);
        }

        public bool AbleToRecruit()
        {
            // Either DisableRecruit or LockedSlot blocks recruiting.
            return !(HasFlag(SlotFlag.DisableRecruit) || HasFlag(SlotFlag.LockedSlot));
        }

        public bool AbleToMove()
        {
            // LockedSlot and DisableMoveTo always block, while DisableMoveToWithoutCharacter
            // blocks only an empty slot; that flag alone, with a character present, still allows
            // the move.
            return !HasFlag(SlotFlag.LockedSlot) && !HasFlag(SlotFlag.DisableMoveTo) &&
                   !(HasFlag(SlotFlag.DisableMoveToWithoutCharacter) && GetCharacter() == null);
        }

        public bool HasFlag(SlotFlag flag)
        {
            return Flags.Contains(flag);
        }

        public bool HasShield()
        {
            return SlotConditions.Any(condition => condition is SlotShieldCondition);
        }

        public bool HasResource()
        {
            return SlotConditions.Any(condition => condition is CosmicCubeCondition);
        }

        public int GetResource()
        {
            var cosmicCubeCondition = GetResourceCondition();
            // Returns 0 when the slot holds no cube condition, otherwise the first cube's
            // ShardCount.
            return cosmicCubeCondition == null ? 0 : cosmicCubeCondition.ShardCount;
        }

        public CosmicCubeCondition GetResourceCondition()
        {
            foreach (var condition in SlotConditions)
            {
                var result = condition as CosmicCubeCondition;
                if (result != null)
                {
                    return result;
                }
            }
            return null;
        }

        public bool IsEmpty()
        {
            // Empty means no occupant, no LockSlotCondition and no cube; lock state here comes
            // from conditions, not from the LockedSlot flag.
            return GetCharacter() == null && !IsLocked() && !HasResource();
        }

        public bool IsLocked()
        {
            return SlotConditions.Any(condition => condition is LockSlotCondition);
        }

        public object Clone()
        {
            return new Slot(this);
        }

        public bool HasSlotCondition<T>() where T : SlotCondition
        {
            return GetSlotCondition<T>() != null;
        }

        public T GetSlotCondition<T>() where T : SlotCondition
        {
            foreach (SlotCondition condition in SlotConditions)
            {
                T result = condition as T;
                if (result != null)
                {
                    return result;
                }
            }

            return null;
        }

        private void SetFlagList(IEnumerable<SlotFlag> inputFlags)
        {
            foreach (var f in inputFlags)
            {
                Flags.AddIfNotExist(f);
            }
        }

        public static SlotEnum GetSlotEnum(int line, int lane)
        {
            var searchIndex = line * Battlefield.Column + lane;
            var findSlotEnum = searchIndex.ConvertIndexToSlotEnum();
            return findSlotEnum;
        }

        public bool IsNeighborSlot(Slot other)
        {
            return this.SlotEnum.IsNeighbor(other.SlotEnum);
        }

        public bool IsCrossNeighborSlot(Slot other)
        {
            return this.SlotEnum.IsCrossNeighbor(other.SlotEnum);
        }

        public bool IsCrossSlot(Slot other)
        {
            return this.SlotEnum.IsCross(other.SlotEnum);
        }

        public bool IsCrissCrossSlot(Slot other)
        {
            return !this.SlotEnum.IsCross(other.SlotEnum);
        }

        public static bool IsNeighborSlot(Slot a, Slot b)
        {
            return SlotEnumHelper.IsNeighborSlotEnum(a.SlotEnum, b.SlotEnum);
        }

        public static bool IsCrossNeighborSlot(Slot a, Slot b)
        {
            return SlotEnumHelper.IsCrossNeighborSlotEnum(a.SlotEnum, b.SlotEnum);
        }

        public static bool IsCrossSlot(Slot a, Slot b)
        {
            return SlotEnumHelper.IsCrossSlotEnum(a.SlotEnum, b.SlotEnum);
        }

        public static bool IsCrissCrossSlot(Slot a, Slot b)
        {
            return SlotEnumHelper.IsCrissCrosSlotEnum(a.SlotEnum, b.SlotEnum);
        }

        public bool IsCharacterChanged()
        {
            // Callers read IsCharacterChanged, react, then call CharacterChangeProcessed; until
            // then the marker stays set however many changes happen.
            return characterChanged;
        }

        public void UpdateCharacterChanged()
        {
            characterChanged = true;
        }

        public void CharacterChangeProcessed()
        {
            characterChanged = false;
        }
    }

    public static class SlotConditionFactory {
        public static SlotCondition Create(Duel duel, int sourceId, int conditionId,
            Dictionary<string, string> parameters) {
            // A Duration of 0 is treated as no duration (null), the same as leaving the key out.
            int? duration = null;
            if (parameters.ContainsKey(ParamType.Duration.ToString())) {
                duration = int.Parse(parameters[ParamType.Duration.ToString()]);
                if (duration.Value == 0) duration = null;
            }
            // The Condition key must exist, since the dictionary indexer throws
            // KeyNotFoundException otherwise; an unmatched name falls through and returns null,
            // and numeric parameters go through int.Parse, which throws on non-numeric text.
            switch (parameters[ParamType.Condition.ToString()]) {
                case "SupplyBox": {
                        // Entries are ordered HP first, then attack, and are indexed by the
                        // randomly drawn box type index, which runs from 0 to types.Length - 1;
                        // for example, index 1 gives the AttackEnhance value.
                        var enhanceByType = new int[] {
                            int.Parse(parameters[ParamType.HpEnhance.ToString()]),
                            int.Parse(parameters[ParamType.AttackEnhance.ToString()])
                        };
                        var types = Enum.GetValues(typeof(SupplyBox.BoxType));
                        var r = new Random();
                        var index = r.Next(types.Length); //ランダムに一つ抽出
                        return new SupplyBox(sourceId, conditionId, (SupplyBox.BoxType)index, enhanceByType[index]);
                    }
                // Case labels are matched literally, spelling included, against the Condition
                // parameter.
                case "DamageOverTimeSlotCondntion": {
                        var damage = int.Parse(parameters[ParamType.Damage.ToString()]);
                        // Damage over time always uses the Flame floor effect, whatever the
                        // parameters say.
                        return new DamageOverTimeSlotCondition(sourceId, conditionId, duration, damage, SlotFloorEffect.Flame);
                    }
                case "SlotShieldCondition":
                    return new SlotShieldCondition(sourceId, conditionId, duration);
                case "HealOverTimeSlotCondntion": {
                        var heal = int.Parse(parameters[ParamType.HpEnhance.ToString()]);
                        return new HealOverTimeSlotCondition(sourceId, conditionId, duration, heal);
                    }
                case "BombTrapCondition": {
                        var min = int.Parse(parameters[ParamType.RandomMinDamage.ToString()]);
                        var max = int.Parse(parameters[ParamType.RandomMaxDamage.ToString()]);
                        var r = new Random();
                        // Random.Next excludes its upper bound, so max + 1 makes max reachable;
                        // for example, 10 and 20 give a damage from 10 to 20 inclusive.
                        var damage = r.Next(min, max + 1);
                        return new BombTrapCondition(sourceId, conditionId, damage);
                    }
            }
            return null;
        }

        public static List<IExecution> CreateRemoveSlotConditionExecutions(Duel duel, SlotEnum slotEnum, int conditionId)
        {
            // Returns an empty list when the slot has no condition with that id; otherwise the
            // condition's own removal effects come before the RemoveSlotCondition execution.
            var executions = new List<IExecution>();
            Slot slot = duel.Battlefield.GetSlot(slotEnum);
            var condition = slot.FindConditionById(conditionId);
            if (condition != null) {
                executions.AddRange(condition.ProcessRemoveCondition(duel, slotEnum));
                executions.Add(new RemoveSlotCondition(slotEnum, conditionId));
            }
            return executions;
        }

        public static List<IExecution> CreateSetSlotConditionExecution(Duel duel, SlotEnum slotEnum, SlotCondition slotCondition)
        {
            var executions = new List<IExecution>();
            // The SetSlotCondition execution is placed ahead of the condition's add effects in the
            // returned list.
            executions.Add(new SetSlotCondition(slotEnum, slotCondition));
            executions.AddRange(slotCondition.ProcessAddCondition(duel, slotEnum));
            return executions;
        }
    }

    /// <summary>
    /// 距離検証用情報保持
    /// </summary>
    public class SlotDistancePair
    {
        // ターゲットスロット
        public readonly Slot TargetSlot;
        // 評価するスロット
        public readonly Slot Slot;
        // 距離
        public readonly float Distance;

        public SlotDistancePair(Slot targetSlot, Slot slot)
        {
            TargetSlot = targetSlot;
            Slot = slot;
            // Computed once at construction by DuelCalculator.GetSlotDistance and kept as a
            // readonly value.
            Distance = DuelCalculator.GetSlotDistance(TargetSlot, Slot);
        }

        // 誤差含め同距離ならTrue
        public bool IsSameDistance(float distance)
        {
            // The absolute difference must be strictly below TOLERANCE; against 2.0, for example,
            // 2.005 matches and 2.02 does not.
            if (Math.Abs(distance - Distance) < TOLERANCE)
            {
                return true;
            }
            return false;
        }

        private const float TOLERANCE = 0.01f;
    }
}
