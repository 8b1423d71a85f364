/*
 * Builds card conditions from a data-driven string dictionary and wraps condition changes into
 * execution lists. Create reads an optional Duration, resolves the target character and its
 * controller, then switches on the "Condition" name. It picks a concrete type, parses the extra
 * keys that type needs, and derives some values from current duel state: scaled stats, locked-slot
 * counts and player flag counts. The set and remove helpers fix the order of the attach or detach
 * step relative to the condition's own side effects. The CreateConditionTriggerExecution overloads
 * build trigger notices for a character, player or slot target, taking the source name from a card
 * description or a leader.
 */
using System.Collections.Generic;
using System.Linq;
using EvtaRel.Data;
using EvtaRel.Duel.Execution;
using Melvezo;

namespace EvtaRel.Duel
{
    public static class ConditionFactory
    {
        /// <summary>
        /// Returns null for an unknown condition name and for Bleeding on a target with no HP. A
        /// missing key throws KeyNotFoundException, and text that int.Parse or decimal.Parse
        /// rejects throws FormatException. targetInfo.CharacterId must have a value, because .Value
        /// on an empty nullable throws InvalidOperationException.
        /// </summary>
        public static Condition Create(Duel duel, int sourceId, int conditionId, TargetInfo targetInfo,
            Dictionary<string, string> parameters)
        {
            // duration
            int? duration = null;
            if (parameters.ContainsKey("Duration"))
            {
                duration = int.Parse(parameters["Duration"]);
                // A Duration of 0 is folded into null, so "Duration"="0" and an absent key build
                // the same condition.
                if (duration.Value == 0)
                    duration = null;
            }

            Battlefield fsm = duel.Battlefield;
            // The found character is used immediately, so the target must be on the battlefield
            // before any condition type is chosen.
            Character target = fsm.FindCharacter(targetInfo.CharacterId.Value);
            // Every My, Opponent and Both choice below is resolved relative to this controller,
            // not to the source card.
            PlayerNo targetController = target.Controller;

            // condition type
            string conditionName = parameters["Condition"];
            switch (conditionName)
            {
                case "KnockoutEnhanceCondition":
                    {
                        // Reads the literal key "AttackEnhance", which is the same text
                        // ParamType.AttackEnhance.ToString() yields in later cases. The target
                        // card's KnockoutCount is passed as the stack count.
                        int attackEnhance = int.Parse(parameters["AttackEnhance"]);
                        int knockoutCount = duel.FindCardDesc(target.CardId).KnockoutCount;
                        return new StackEnhanceCondition(sourceId, conditionId, attackEnhance,knockoutCount);
                    }
                case "Shield":
                    return new ShieldCondition(sourceId, conditionId, duration);
                case "Bleeding":
                    // A target at 0 HP or below gets no bleeding, and the caller receives null.
                    if (target.GetHp() > 0)
                    {
                        int damage = int.Parse(parameters["Damage"]);
                        return new BleedingCondition(sourceId, conditionId, damage);
                    }
                    else
                        return null;
                case "AttackEnhance":
                    {
                        // From here on, keys come from enum names, and ToString on an enum value
                        // returns its name.
                        int enhance = int.Parse(parameters[ParamType.AttackEnhance.ToString()]);
                        return new AttackEnhanceCondition(sourceId, conditionId, duration, enhance, true);
                    }
                case "AttackEnhanceByMagnification":
                    {
                        decimal magnification = decimal.Parse(parameters[ParamType.Magnification.ToString()]);
                        // The bonus is the scaled attack minus the current attack. For attack 40
                        // and magnification 1.5, the bonus is 20 if MultiplyDecimal returns 60. A
                        // magnification below 1 gives a negative bonus when the product is smaller
                        // than the attack.
                        int attackEnhance1 = DuelCalculator.MultiplyDecimal(target.GetAttack(), magnification) - target.GetAttack();
                        return new AttackEnhanceCondition(sourceId, conditionId, duration, attackEnhance1, true);
                    }
                case "HpEnhance":
                    {
                        int enhance = int.Parse(parameters[ParamType.HpEnhance.ToString()]);
                        return new HpEnhanceCondition(sourceId, conditionId, enhance);
                    }
                case "HpEnhanceByMagnification":
                    {
                        decimal magnification = decimal.Parse(parameters[ParamType.Magnification.ToString()]);
                        // Works the same way as the attack case: HP 30 with magnification 2 adds
                        // 30 if MultiplyDecimal returns 60. Unlike the plain HpEnhance case, this
                        // one passes the parsed duration on.
                        int hpEnhance = DuelCalculator.MultiplyDecimal(target.GetHp(), magnification) - target.GetHp();
                        return new HpEnhanceCondition(sourceId, conditionId, hpEnhance, duration);
                    }
                case "CanNotMoveCondition":
                    return new CanNotMoveCondition(sourceId, conditionId, duration);
                case "AddAttackAndHpCondition":
                    {
                        int attackEnhance = int.Parse(parameters[ParamType.AttackEnhance.ToString()]);
                        int hpEnhance = int.Parse(parameters[ParamType.HpEnhance.ToString()]);
                        return new AddAttackAndHpCondition(sourceId, conditionId, attackEnhance, hpEnhance, true);
                    }
                case "AddAttackAndHpOverTimeCondition":
                    {
                        int attackEnhance = int.Parse(parameters[ParamType.AttackEnhance.ToString()]);
                        int hpEnhance = int.Parse(parameters[ParamType.HpEnhance.ToString()]);
                        return new AddAttackAndHpOverTimeCondition(sourceId, conditionId, attackEnhance, hpEnhance, true);
                    }
                case "Rage":
                    {
                        int enhance = int.Parse(parameters[ParamType.AttackEnhance.ToString()]);
                        return new RageCondition(sourceId, conditionId, enhance);
                    }
                case "Weakness":
                    {
                        int percent = int.Parse(parameters[ParamType.Percent.ToString()]);
                        int attack = int.Parse(parameters[ParamType.Attack.ToString()]);
                        return new WeaknessCondition(sourceId, conditionId, percent, attack);
                    }
                case "RecruitEnhanceCondition":
                    {
                        int attackEnhance = int.Parse(parameters["AttackEnhance"]);
                        // Same shape as the knockout case, but the stack count is the target
                        // card's RecruitCount.
                        int recruitCount = duel.FindCardDesc(target.CardId).RecruitCount;
                        return new StackEnhanceCondition(sourceId, conditionId, attackEnhance,recruitCount);
                    }
                case "MirrorImageCondition":
                    return new MirrorImageCondition(sourceId, conditionId);
                case "ProcessTurnCondition":
                    // Records the turn on which the condition was created.
                    int startTurn = duel.Turn;
                    return new ProcessTurnCondition(sourceId, conditionId, startTurn);
                case "EnhanceByLockedSlotCount":
                    {
                        IEnumerable<Slot> slots = duel.Battlefield.GetSlots().Values;
                        // Counts locked slots across the whole battlefield, on both sides. Each
                        // per-slot bonus is multiplied by that count: HpEnhance 2 and
                        // AttackEnhance 3 with 4 locked slots give +8 HP and +12 attack. With no
                        // locked slots, both bonuses are 0.
                        int lockedSlotCount = slots.Count(slot => slot.IsLocked());
                        int hpEnhance = int.Parse(parameters[ParamType.HpEnhance.ToString()])*lockedSlotCount;
                        int attackEnhance = int.Parse(parameters[ParamType.AttackEnhance.ToString()])*lockedSlotCount;
                        return new AddAttackAndHpCondition(sourceId, conditionId, attackEnhance, hpEnhance, true);
                    }
                case "BattleLineTauntCondition":
                    return new BattleLineTauntCondition(sourceId, conditionId);
                case "ResourceStackCondition":
                    {
                        int count = int.Parse(parameters[ParamType.Count.ToString()]);
                        return new ResourceStackCondition(sourceId, conditionId, count);
                    }
                case "DiscardMark":
                    {
                        // TargetPlayer picks whose DiscardCard flag count seeds the mark, relative
                        // to the target's controller. Any value other than My, Opponent or Both
                        // leaves the count at 0, but the string is still stored on the condition.
                        string player = parameters[ParamType.TargetPlayer.ToString()];
                        int count = 0;
                        switch (player)
                        {
                            case "My":
                                Player p = duel.GetPlayer(targetController);
                                count = p.GetFlagCount(PlayerFlag.DiscardCard);
                                break;
                            case "Opponent":
                                Player op = duel.GetPlayer(targetController.GetOppositePlayerNo());
                                count = op.GetFlagCount(PlayerFlag.DiscardCard);
                                break;
                            case "Both":
                                Player a = duel.GetPlayer(targetController);
                                Player b = duel.GetPlayer(targetController.GetOppositePlayerNo());
                                // Both adds the two sides together: 2 for the controller and 1 for
                                // the opponent give 3.
                                count = a.GetFlagCount(PlayerFlag.DiscardCard) + b.GetFlagCount(PlayerFlag.DiscardCard);
                                break;
                        }
                        return new DiscardMarkCondition(sourceId, conditionId, player, count);
                    }
                case "KnockoutMark":
                    {
                        // Mirrors the discard mark, counting the Knockouted flag instead;
                        // unrecognized TargetPlayer text again gives 0.
                        string player = parameters[ParamType.TargetPlayer.ToString()];
                        int count = 0;
                        switch (player)
                        {
                            case "My":
                                Player p = duel.GetPlayer(targetController);
                                count = p.GetFlagCount(PlayerFlag.Knockouted);
                                break;
                            case "Opponent":
                                Player op = duel.GetPlayer(targetController.GetOppositePlayerNo());
                                count = op.GetFlagCount(PlayerFlag.Knockouted);
                                break;
                            case "Both":
                                Player a = duel.GetPlayer(targetController);
                                Player b = duel.GetPlayer(targetController.GetOppositePlayerNo());
                                count = a.GetFlagCount(PlayerFlag.Knockouted) + b.GetFlagCount(PlayerFlag.Knockouted);
                                break;
                        }
                        return new KnockoutMarkCondiiton(sourceId, conditionId, player, count);
                    }
                case "UseEventCard":
                    {
                        string targetPlayer = parameters[ParamType.TargetPlayer.ToString()];
                        // Turns My, Opponent or Both into concrete player numbers; other text
                        // gives an empty list.
                        List<PlayerNo> targetPlayerList = GetTargetPlayerList(targetPlayer, targetController);
                        return new UseEventCardCondition(sourceId, conditionId, targetPlayerList);
                    }
                case "DamageSaveCondition":
                    return new DamageSaveCondition(sourceId, conditionId);
                case "ActionCardTauntCondition":
                    {
                        string targetPlayer = parameters[ParamType.TargetPlayer.ToString()];
                        List<PlayerNo> targetPlayerList = GetTargetPlayerList(targetPlayer, targetController);
                        return new ActionCardTauntCondition(sourceId, conditionId, targetPlayerList);
                    }
                case "YmirLeaderSkillCondition":
                    return new YmirLeaderSkillCondition(sourceId, conditionId, duration);
                case "SplitCondition":
                    return new SplitCondition(sourceId, conditionId);
                case "PoisonCondition":
                    return new PoisonCondition(sourceId, conditionId, duration);
                case "ExileAfterKnockoutCondition":
                    return new ExileAfterKnockoutCondition(sourceId, conditionId);
                case "BlockAttackCondition":
                    {
                        AttackedType attackedType = EnumEx.Parse<AttackedType>(parameters[ParamType.AttackedType.ToString()]);
                        string targetPlayer = parameters[ParamType.TargetPlayer.ToString()];
                        int percent = int.Parse(parameters[ParamType.Percent.ToString()]);
                        return new BlockAttackCondition(sourceId, conditionId, attackedType, targetPlayer, percent);
                    }
                case "ImmortalWhileAbilityActivatedCondition":
                    return new ImmortalWhileAbilityActivatedCondition(sourceId, conditionId, false);
                case "ArmadilloCondition":
                    return new ArmadilloCondition(sourceId, conditionId);
                case "ReflectionCondition":
                    {
                        AttackedType attackedType = EnumEx.Parse<AttackedType>(parameters[ParamType.AttackedType.ToString()]);
                        // The value stored as percent is read from the Magnification key with
                        // int.Parse, so that key must hold a whole number here.
                        int percent = int.Parse(parameters[ParamType.Magnification.ToString()]);
                        string targetPlayer = parameters[ParamType.TargetPlayer.ToString()];
                        string reflectTargetType = parameters[ParamType.ReflectTargetType.ToString()];
                        return new ReflectionCondition(sourceId, conditionId, attackedType, percent, targetPlayer, reflectTargetType);
                    }
                case "OnMoveMarkCondition":
                    {
                        string targetPlayer = parameters[ParamType.TargetPlayer.ToString()];
                        List<PlayerNo> targetPlayerList = GetTargetPlayerList(targetPlayer, targetController);
                        // The move marks start at a count of 0, whatever state the duel is in.
                        return new OnMoveMarkCondition(sourceId, conditionId, targetPlayerList, 0);
                    }
                case "AfterMoveMarkCondition":
                {
                    string targetPlayer = parameters[ParamType.TargetPlayer.ToString()];
                    List<PlayerNo> targetPlayerList = GetTargetPlayerList(targetPlayer, targetController);
                    return new AfterMoveMarkCondition(sourceId, conditionId, targetPlayerList, 0);
                }
                case "OnResourceDestroyMarkCondition":
                    return new OnResourceDestroyMarkCondition(sourceId, conditionId, 0);
                case "AfterResourceDestroyMarkCondition":
                    return new AfterResourceDestroyMarkCondition(sourceId, conditionId, 0);
                case "AcquireResourceMarkCondition":
                    {
                        string targetPlayer = parameters[ParamType.TargetPlayer.ToString()];
                        // This mark keeps the raw TargetPlayer string instead of a resolved player
                        // list.
                        return new AcquireResourceMarkCondition(sourceId, conditionId, targetPlayer, 0);
                    }
                case "ProcessAfterRecruitCondition":
                    {
                        string targetPlayer = parameters[ParamType.TargetPlayer.ToString()];
                        List<PlayerNo> targetPlayerList = GetTargetPlayerList(targetPlayer, targetController);
                        // IsMarkFromHand is parsed into isRemovable. bool.Parse ignores case and
                        // accepts only "true" or "false", throwing on anything else.
                        bool isRemovable = bool.Parse(parameters[ParamType.IsMarkFromHand.ToString()]);
                        // Each call gets a fresh empty list, so separate conditions never share
                        // one list.
                        return new ProcessAfterRecruitCondition(sourceId, conditionId, targetPlayerList, true, isRemovable, new List<int>());
                    }
                case "ProcessBeforeRecruitCondition":
                    {
                        string targetPlayer = parameters[ParamType.TargetPlayer.ToString()];
                        List<PlayerNo> targetPlayerList = GetTargetPlayerList(targetPlayer, targetController);
                        bool isRemovable = bool.Parse(parameters[ParamType.IsMarkFromHand.ToString()]);
                        return new ProcessBeforeRecruitCondition(sourceId, conditionId, targetPlayerList, true, isRemovable, new List<int>());
                    }
                case "HpEnhanceMarkCondition":
                    {
                        // Lowercasing makes no difference to bool.Parse; text other than true or
                        // false still throws.
                        bool isIncrease = bool.Parse(parameters[ParamType.IsIncrease.ToString()].ToLower());
                        return new HpEnhanceMarkCondition(sourceId, conditionId, null, isIncrease, null);
                    }
                case "ChangeMaxHandCountCondition":
                    {
                        int count = int.Parse(parameters[ParamType.Count.ToString()]);
                        Hand hand = duel.GetPlayer(targetController).GetHand();
                        // The hand's MaxHandAfterDraw is read when the condition is created and
                        // passed along with the change count.
                        return new ChangeMaxHandCountCondition(sourceId, conditionId, count, hand.MaxHandAfterDraw);
                    }
                case "BlockActionTarget":
                    {
                        string targetPlayer = parameters[ParamType.TargetPlayer.ToString()];
                        List<PlayerNo> targetPlayerList = GetTargetPlayerList(targetPlayer, targetController);
                        return new BlockActionTarget(sourceId, conditionId, targetPlayerList);
                    }
            }
            // Names no case matches end here with null, the same result as Bleeding on a target
            // with no HP.
            return null;
        }
        
        
        /// <summary>
        /// For Both, the controller comes first and the opponent second. Unrecognized text yields
        /// an empty list rather than an exception, so callers may get conditions with no players.
        /// </summary>
        private static List<PlayerNo> GetTargetPlayerList(string targetPlayer, PlayerNo targetController)
        {
            List<PlayerNo> targetPlayerList = new List<PlayerNo>();
            switch (targetPlayer)
            {
                case "My":
                    targetPlayerList.Add(targetController);
                    break;
                case "Opponent":
                    targetPlayerList.Add(targetController.GetOppositePlayerNo());
                    break;
                case "Both":
                    targetPlayerList.Add(targetController);
                    targetPlayerList.Add(targetController.GetOppositePlayerNo());
                    break;
            }
            return targetPlayerList;
        }

        /// <summary>
        /// The list puts SetCondition first, then whatever the condition's ProcessAddCondition
        /// returns for this card.
        /// </summary>
        public static List<IExecution> CreateSetConditionExecution(Duel duel, int targetCardId, Condition condition)
        {
            List<IExecution> exes = new List<IExecution>();
            exes.Add(new SetCondition(targetCardId, condition));
            exes.AddRange(condition.ProcessAddCondition(duel, targetCardId));
            return exes;
        }

        /// <summary>
        /// This is the reverse of the set order: the condition's removal effects come first, and
        /// RemoveCondition, matched by ConditionId, comes last.
        /// </summary>
        public static List<IExecution> CreateRemoveConditionExecution(Duel duel, int targetCardId, Condition condition)
        {
            List<IExecution> exes = new List<IExecution>();
            exes.AddRange(condition.ProcessRemoveCondition(duel, targetCardId));
            exes.Add(new RemoveCondition(targetCardId, condition.ConditionId));
            return exes;
        }


        /// <summary>
        /// Leader ids take the leader path, which gets its source name from Leader.Name; any other
        /// id gets it from the card description.
        /// </summary>
        public static ConditionTriggerExecution CreateConditionTriggerExecution(Duel duel, int sourceCardId,
            int conditionId, int targetCharacterId, ConditionStatus status)
        {
            if (Duel.IsLeaderId(sourceCardId))
            {
                Leader leader = duel.GetLeader(sourceCardId);
                string leaderName = leader.Name;
                return CreateConditionTriggerExecutionFromLeader(duel,sourceCardId, leaderName, conditionId, targetCharacterId,
                    status);
            }
            return CreateConditionTriggerExecutionFromCharacter(duel,sourceCardId, conditionId, targetCharacterId, status);
        }

        /// <summary>
        /// The target list holds the slot of the target character, or is empty when that character
        /// occupies no slot.
        /// </summary>
        private static ConditionTriggerExecution CreateConditionTriggerExecutionFromCharacter(Duel duel,int sourceCardId,
            int conditionId, int targetCharacterId, ConditionStatus status)
        {
            return CreateConditionTriggerExecution(duel, sourceCardId, conditionId, status, () =>
            {
                // target info
                List<TargetInfo> targetInfos = new List<TargetInfo>();
                Slot slot = duel.Battlefield.FindSlot(targetCharacterId);
                if (slot != null)
                {
                    targetInfos.Add(new TargetInfo(slot));
                }
                return targetInfos;
            });
        }

        /// <summary>
        /// Uses the same slot lookup as the character path, but the source name comes from the
        /// caller and no card description is read.
        /// </summary>
        public static ConditionTriggerExecution CreateConditionTriggerExecutionFromLeader(Duel duel, int leaderId,string sourceLeaderName,
            int conditionId, int targetCharacterId, ConditionStatus status)
        {
            return CreateConditionTriggerExecution(leaderId, sourceLeaderName, conditionId, status, () =>
            {
                // target info
                List<TargetInfo> targetInfos = new List<TargetInfo>();
                Slot slot = duel.Battlefield.FindSlot(targetCharacterId);
                if (slot != null)
                {
                    targetInfos.Add(new TargetInfo(slot));
                }
                return targetInfos;
            });
        }

        /// <summary>
        /// Targets a player, so the list always holds exactly one TargetInfo.
        /// </summary>
        public static ConditionTriggerExecution CreateConditionTriggerExecution(Duel duel, int sourceCardId,
            int conditionId, PlayerNo targetPlayer, ConditionStatus status)
        {
            return CreateConditionTriggerExecution(duel, sourceCardId, conditionId, status, () =>
            {
                // target info
                List<TargetInfo> targetInfos = new List<TargetInfo>();
                targetInfos.Add(new TargetInfo(targetPlayer));
                return targetInfos;
            });
        }

        public static ConditionTriggerExecution CreateConditionTriggerExecution(Duel duel, int sourceCardId,
            int conditionId, SlotEnum slotEnum, ConditionStatus status)
        {
            return CreateConditionTriggerExecution(duel, sourceCardId, conditionId, status, () =>
            {
                // target info
                Slot slot = duel.Battlefield.GetSlot(slotEnum);
                List<TargetInfo> targetInfos = new List<TargetInfo>();
                targetInfos.Add(new TargetInfo(slot.PlayerNo, slot.SlotEnum, null, "Slot"));
                return targetInfos;
            });
        }

        /// <summary>
        /// The bool overloads map isAdd true to ConditionStatus.Add and false to
        /// ConditionStatus.Remove, then delegate to the matching status overload.
        /// </summary>
        public static ConditionTriggerExecution CreateConditionTriggerExecution(Duel duel, int sourceCardId,
            int conditionId, int targetCharacterId, bool isAdd)
        {
            return CreateConditionTriggerExecution(duel, sourceCardId, conditionId, targetCharacterId, isAdd ? ConditionStatus.Add : ConditionStatus.Remove);
        }

        public static ConditionTriggerExecution CreateConditionTriggerExecution(Duel duel, int sourceCardId,
            int conditionId, PlayerNo targetPlayer, bool isAdd)
        {
            return CreateConditionTriggerExecution(duel, sourceCardId, conditionId, targetPlayer, isAdd ? ConditionStatus.Add : ConditionStatus.Remove);
        }

        public static ConditionTriggerExecution CreateConditionTriggerExecution(Duel duel, int sourceCardId,
            int conditionId, SlotEnum slotEnum, bool isAdd)
        {
            return CreateConditionTriggerExecution(duel, sourceCardId, conditionId, slotEnum, isAdd ? ConditionStatus.Add : ConditionStatus.Remove);
        }

        private static ConditionTriggerExecution CreateConditionTriggerExecution(Duel duel, int sourceCardId,
            int conditionId, ConditionStatus status, System.Func<List<TargetInfo>> targetFunc)
        {
            CardDesc sourceCardDesc = duel.FindCardDesc(sourceCardId);
            // A source id with no card description gives a null name instead of an exception.
            string sourceName = sourceCardDesc != null ? sourceCardDesc.Name : null;

            // Targets are resolved only now, so they reflect the battlefield at the moment the
            // execution is built.
            var targetInfos = targetFunc.Invoke();

            return new ConditionTriggerExecution(sourceCardId, conditionId, sourceName, targetInfos, status);
        }

        private static ConditionTriggerExecution CreateConditionTriggerExecution(int leaderId,string sourceLeaderName,
            int conditionId, ConditionStatus status, System.Func<List<TargetInfo>> targetFunc)
        {
            // target info
            List<TargetInfo> targetInfos = targetFunc.Invoke();

            // The leader variant skips the card lookup and uses the supplied name as is.
            return new ConditionTriggerExecution(leaderId, conditionId, sourceLeaderName, targetInfos, status);
        }
    }
}
