/*
 * Builds slot predicates for duel targeting: one filter value becomes a Func<Slot, bool> that
 * callers can run against board slots. Some predicates fix their inputs when they are created,
 * such as the source lane or line, numeric thresholds read from parameters, the matched slots, or
 * a random line or lane. Others read the source slot, the character or the duel state each time
 * they run. The source player decides the facing: Player1's front is toward smaller line numbers
 * and Player2's is toward larger ones.
 */
using EvtaRel.Data;
using Melvezo;
using System;
using System.Collections.Generic;

namespace EvtaRel.Duel
{
    public static class FilterFactory
    {
        [NonSerialized]
        private static System.Random RANDOM = new System.Random();

        /// <summary>
        /// Each case returns a closure over sourceInfo, duel or values read at this moment. Cases
        /// that read parameters need that key present and parseable, or creation throws. A filter
        /// with no case selects nothing.
        /// </summary>
        public static Func<Slot, bool> CreateFilterFunc(TargettingFilter filter, Duel duel, SourceInfo sourceInfo, Dictionary<string, string> parameters)
        {
            switch (filter)
            {
                case TargettingFilter.AllSlot:
                    return slot => true;

                case TargettingFilter.AllySlot:
                    return slot => slot.PlayerNo == sourceInfo.PlayerNo;

                case TargettingFilter.EmptySlot:
                    return slot => slot.IsEmpty();

                case TargettingFilter.Character:
                    return slot => slot.GetCharacter() != null;

                case TargettingFilter.Ally:
                    return slot => slot.GetCharacter() != null && slot.GetCharacter().Controller == sourceInfo.PlayerNo;

                case TargettingFilter.Enemy:
                    return slot => slot.GetCharacter() != null && slot.GetCharacter().Controller == sourceInfo.PlayerNo.GetOppositePlayerNo();

                case TargettingFilter.ExceptSelf:
                    // The source character is compared by reference, so a different character with
                    // the same card still matches.
                    return slot => slot.GetCharacter() != null && slot.GetCharacter() != sourceInfo.Character;

                case TargettingFilter.Neighbor:
                    return slot => Slot.IsNeighborSlot(slot, sourceInfo.Slot);

                case TargettingFilter.NotNeighbor:
                    // Unlike Neighbor, this also leaves out the source slot itself, while empty
                    // slots can still pass.
                    return slot => Slot.IsNeighborSlot(slot, sourceInfo.Slot) == false && slot != sourceInfo.Slot;

                case TargettingFilter.MovableCharacter:
                    return slot =>
                    {
                        return slot.GetCharacter() != null && slot.GetCharacter().IsMovableByTrigger();
                    };

                case TargettingFilter.CrossNeighbor:
                    return slot => Slot.IsCrossNeighborSlot(sourceInfo.Slot, slot);

                case TargettingFilter.Front:
                    var lane = sourceInfo.Slot.GetLane();

                    Func<Slot, bool> lineFunc;

                    if (sourceInfo.PlayerNo == PlayerNo.Player1)
                    {
                        lineFunc = (targetSlot) => targetSlot.GetLine() < sourceInfo.Slot.GetLine();
                    }
                    else
                    {
                        lineFunc = (targetSlot) => targetSlot.GetLine() > sourceInfo.Slot.GetLine();
                    }
                    return (slot) => slot.GetLane() == lane && lineFunc(slot);

                case TargettingFilter.FrontLine:
                    var line = 0;
                    if (sourceInfo.PlayerNo == PlayerNo.Player1)
                    {
                        line = sourceInfo.Slot.GetLine() - 1;
                    }
                    else
                    {
                        line = sourceInfo.Slot.GetLine() + 1;
                    }
                    return slot => slot.GetLine() == line;

                case TargettingFilter.SameLine:
                    var sameLine = sourceInfo.Slot.GetLine();
                    return slot => slot.GetLine() == sameLine;

                case TargettingFilter.CrossAll:
                    return slot => Slot.IsCrossSlot(sourceInfo.Slot, slot);

                case TargettingFilter.CrissCross:
                    return slot => Slot.IsCrissCrossSlot(sourceInfo.Slot, slot);

                case TargettingFilter.HigherThanTargetHp:
                    // int.Parse runs once, here. Despite the name, the bound is inclusive, so a
                    // threshold of 3 matches a character with exactly 3 HP. The same holds for the
                    // other HP, attack and cost thresholds below.
                    var targetHp = int.Parse(parameters[ParamType.HigherThanTargetHP.ToString()]);
                    return (slot) => slot.GetCharacter() != null && slot.GetCharacter().GetHp() >= targetHp;

                case TargettingFilter.LowerThanTargetHp:
                    var targetHp2 = int.Parse(parameters[ParamType.LowerThanTargetHP.ToString()]);
                    return (slot) => slot.GetCharacter() != null && slot.GetCharacter().GetHp() <= targetHp2;

                case TargettingFilter.HigherThanTargetAttack:
                    var targetAttack = int.Parse(parameters[ParamType.HigherThanTargetAttack.ToString()]);
                    return (slot) => slot.GetCharacter() != null && targetAttack <= slot.GetCharacter().GetAttack();
                    
                case TargettingFilter.LowerThanTargetAttack:
                    var targetAttack2 = int.Parse(parameters[ParamType.LowerThanTargetAttack.ToString()]);
                    return (slot) => slot.GetCharacter() != null && slot.GetCharacter().GetAttack() <= targetAttack2;

                case TargettingFilter.WithoutBottomLine:
                    // The excluded line is the edge line nearest the source player's side:
                    // FourthLine for Player1 and FirstLine for Player2.
                    var ignoreLine = sourceInfo.PlayerNo == PlayerNo.Player1 ? Battlefield.FourthLine : Battlefield.FirstLine;
                    return (slot) => !(slot.GetLine() == ignoreLine);

                case TargettingFilter.RightLane:
                    // If the source lane has no lane to its right, no slot has the computed lane
                    // number, unless a lane with that number exists.
                    var targetLane = sourceInfo.Slot.GetLane() + 1;
                    return (slot) => slot.GetLane() == targetLane;

                case TargettingFilter.RearFace:
                    // This covers every line behind the source in all lanes. FrontFace is its
                    // mirror, and RearLane and FrontLane add the same-lane check.
                    Slot slot2 = sourceInfo.Slot;
                    Func<Slot, bool> rearFace = null;
                    if (sourceInfo.PlayerNo == PlayerNo.Player1)
                    {
                        rearFace = targetSlot => targetSlot.GetLine() > slot2.GetLine();
                    }
                    else
                    {
                        rearFace = targetSlot => targetSlot.GetLine() < slot2.GetLine();
                    }
                    return rearFace;

                case TargettingFilter.RearLane:
                    var rearLineFunc = sourceInfo.PlayerNo == PlayerNo.Player1 ? (Func<Slot, bool>)(targetSlot => targetSlot.GetLine() > sourceInfo.Slot.GetLine()) : (targetSlot => targetSlot.GetLine() < sourceInfo.Slot.GetLine());
                    return (slot) => rearLineFunc(slot) && sourceInfo.Slot.GetLane() == slot.GetLane();

                case TargettingFilter.FrontFace:
                    Func<Slot, bool> frontLineFunc = sourceInfo.PlayerNo == PlayerNo.Player1 ? frontLineFunc = (targetSlot => targetSlot.GetLine() < sourceInfo.Slot.GetLine()) : (targetSlot => targetSlot.GetLine() > sourceInfo.Slot.GetLine());
                    return frontLineFunc;

                case TargettingFilter.FrontLane:
                    var frontlineFunc = sourceInfo.PlayerNo == PlayerNo.Player1 ? (Func<Slot, bool>)(targetSlot => targetSlot.GetLine() < sourceInfo.Slot.GetLine()) : (targetSlot => targetSlot.GetLine() > sourceInfo.Slot.GetLine());
                    return (slot) => frontlineFunc(slot) && slot.GetLane() == sourceInfo.Slot.GetLane();

                case TargettingFilter.TwoByTwo:
                    // The square grows right and toward higher lines, and it flips inward at the
                    // board edge. Example: at RightLane on FourthLine, the slots matched are lanes
                    // RightLane-1 and RightLane on lines FourthLine-1 and FourthLine.
                    var startLane = sourceInfo.Slot.GetLane();
                    var endLane = startLane + 1 <= Battlefield.RightLane ? startLane + 1 : startLane - 1;
                    var startLine = sourceInfo.Slot.GetLine();
                    var endLine = startLine + 1 <= Battlefield.FourthLine ? startLine + 1 : startLine - 1;

                    return (slot) => (slot.GetLane() == startLane || slot.GetLane() == endLane) && (slot.GetLine() == startLine || slot.GetLine() == endLine);

                case TargettingFilter.ThreeByThree:
                    // Only lines are limited here, never lanes. A source on FirstLine gives
                    // FirstLine to ThirdLine, and any other line gives SecnondLine to FourthLine,
                    // whatever the source line actually is.
                    var startLine3 = sourceInfo.Slot.GetLine();
                    var endLine3 = 0;
                    if (startLine3 == Battlefield.FirstLine)
                    {
                        endLine3 = Battlefield.ThirdLine;
                    }
                    else
                    {
                        startLine3 = Battlefield.SecnondLine;
                        endLine3 = Battlefield.FourthLine;
                    }

                    return (slot) => startLine3 <= slot.GetLine() && slot.GetLine() <= endLine3;

                case TargettingFilter.SameLane:
                    var lane2 = sourceInfo.Slot.GetLane();
                    return slot => slot.GetLane() == lane2;
                case TargettingFilter.NotSameLane:
                    var sameLane = sourceInfo.Slot.GetLane();
                    return slot => slot.GetLane() != sameLane;

                case TargettingFilter.SelectedSlot:
                    // This matches by SlotEnum rather than by reference. Self below uses the
                    // identical test.
                    return slot => slot.SlotEnum == sourceInfo.Slot.SlotEnum;

                case TargettingFilter.Self:
                    return slot => slot.SlotEnum == sourceInfo.Slot.SlotEnum;

                case TargettingFilter.AbleToRecruit:
                    return (slot) => slot.Flags.Contains(SlotFlag.DisableRecruit) == false;

                case TargettingFilter.Edge:
                    return slot => slot.GetLine() == Battlefield.FirstLine || slot.GetLine() == Battlefield.FourthLine || slot.GetLane() == Battlefield.RightLane || slot.GetLane() == Battlefield.LeftLane;

                case TargettingFilter.ResourceSlot:
                    return slot => slot.HasResource();

                case TargettingFilter.LockedSlot:
                    return slot => slot.IsLocked();

                case TargettingFilter.EngageCharacter:
                    // EngageResult is read once, here. Every character whose CardId equals the
                    // engaged card ID matches, not just one instance.
                    var character = sourceInfo.Character;
                    var engageResult = character.EngageResult;
                    return (slot) => slot.GetCharacter() != null && slot.GetCharacter().CardId == engageResult.CardID;
                    
                case TargettingFilter.NotKnockOuted:
                    return (slot) => slot.GetCharacter() != null && slot.GetCharacter().GetHp() > 0;

                case TargettingFilter.BeforeSlot:
                    Character beforeCharacter = sourceInfo.Character;
                    // The BeforeIndex flag value is a slot index converted to a SlotEnum. If the
                    // flag is absent, the predicate rejects every slot.
                    if (beforeCharacter.GetFlags().ContainsKey(CharacterFlag.BeforeIndex))
                    {
                        int index = beforeCharacter.GetFlags()[CharacterFlag.BeforeIndex];
                        SlotEnum targetSlotEnum = SlotEnumExtMethod.ConvertIndexToSlotEnum(index);
                        return (slot) => slot.SlotEnum == targetSlotEnum;
                    }
                    else
                    {
                        return (slot) => false;
                    }

                case TargettingFilter.HasSlotFlag:
                    var flag = parameters[ParamType.SlotFlag.ToString()].Parse<SlotFlag>();
                    return (slot) => slot.HasFlag(flag);

                case TargettingFilter.Matched:
                    // Matched slots from both players are gathered once. Later board changes are
                    // not seen by the returned predicate.
                    var matchedSlot = duel.GetMatchedSlots(PlayerNo.Player1, true, true, true);
                    matchedSlot.AddRange(duel.GetMatchedSlots(PlayerNo.Player2, true, true, true));
                    return (slot) => matchedSlot.Contains(slot);

                case TargettingFilter.RandomLineOrLane:
                    // The choice between line and lane is made once per created filter. Lines are
                    // drawn from 0 to BattlefieldRow-1 and lanes from 0 to BattlefieldColumn-1.
                    var lineOrLane = RANDOM.Next(2);
                    if (lineOrLane == 0)
                    {
                        var line2 = RANDOM.Next(duel.Battlefield.BattlefieldRow);
                        return slot => slot.GetLine() == line2;
                    }
                    else
                    {
                        var lane3 = RANDOM.Next(duel.Battlefield.BattlefieldColumn);
                        return slot => slot.GetLane() == lane3;
                    }

                case TargettingFilter.HasNeighborCharacter:
                    return (slot) =>
                    {
                        var attackOwner = slot.GetCharacter();
                        if (attackOwner == null)
                        {
                            return false;
                        }
                        var slots = duel.Battlefield.GetSlots();
                        foreach (var neighborSlot in slots.Values)
                        {
                            if (slot.IsNeighborSlot(neighborSlot))
                            {
                                if (neighborSlot.GetCharacter() != null)
                                {
                                    return true;
                                }
                            }
                        }
                        return false;
                    };

                case TargettingFilter.HasTrigger:
                    // The character qualifies only if the trigger table has data under its Name
                    // and the character reports its trigger as usable.
                    return (slot) => slot.GetCharacter() != null && duel.TriggerTable.GetTriggerDatas(slot.GetCharacter().Name) != null
                        && slot.GetCharacter().IsTriggerUsable();

                case TargettingFilter.ChargedCharacter:
                    // "Charged" here means the character carries an ExhaustCondition.
                    // NotChargedCharacter below is the negation, and it still requires a
                    // character.
                    return (slot) => slot.GetCharacter() != null && slot.GetCharacter().HasCondition<ExhaustCondition>();

                case TargettingFilter.MovedCharacter:
                    // A moved character is one that has the AfterIndex flag.
                    return (slot) => slot.GetCharacter() != null && slot.GetCharacter().HasFlag(CharacterFlag.AfterIndex);

                case TargettingFilter.BattleLineAttackCompleted:
                    return (slot) => slot.GetCharacter() != null && slot.GetCharacter().HasFlag(CharacterFlag.BattleLineAttackCompleted);

                case TargettingFilter.NotChargedCharacter:
                    return (slot) => slot.GetCharacter() != null && slot.GetCharacter().HasCondition<ExhaustCondition>() == false;

                case TargettingFilter.LowerThanTargetCost:
                    var targetCost = int.Parse(parameters[ParamType.LowerThanTargetCost.ToString()]);
                    return (slot) => slot.GetCharacter() != null && slot.GetCharacter().CardCost <= targetCost;

                case TargettingFilter.HigherThanTargetCost:
                    var targetCost2 = int.Parse(parameters[ParamType.HigherThanTargetCost.ToString()]);
                    return (slot) => slot.GetCharacter() != null && targetCost2 <= slot.GetCharacter().CardCost;

                case TargettingFilter.CharacterNotExist:
                    return (slot) => slot.GetCharacter() == null;

                case TargettingFilter.MovableSlot:
                    return (slot) => slot.AbleToMove();

                default:
                    return (slot) => false;
            }
        }
    }
}
