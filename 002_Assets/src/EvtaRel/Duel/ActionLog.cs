/*
 * Defines serializable, turn-stamped records of duel actions. A base class carries the action type
 * and turn, and each subclass fixes that type in its constructor and adds the card ids, slot or
 * damage involved. Fields are marked for Newtonsoft JSON, and all but AlloutAttackActionLog.Damage
 * are readonly, so an entry is fixed once built. Clone returns a shallow memberwise copy.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace EvtaRel.Duel
{
    public class ActionLogBase : System.ICloneable
    {
        [JsonProperty]
        public readonly ActionLogType Type;
        [JsonProperty]
        public readonly int Turn;

        public ActionLogBase(ActionLogType type, int turn)
        {
            Type = type;
            Turn = turn;
        }

        /// <summary>
        /// MemberwiseClone copies fields shallowly, so a cloned AlloutAttackActionLog shares the
        /// same CardIdList instance with its source.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }
    }

    public class ActionCardActionLog : ActionLogBase
    {
        /// <summary>
        /// Nullable here, unlike the slot in move and recruit logs, so an action card entry can be
        /// logged with no slot at all.
        /// </summary>
        [JsonProperty]
        public readonly SlotEnum? SlotEnum;
        [JsonProperty]
        public readonly int CardId;

        public ActionCardActionLog(int turn, int cardId, SlotEnum? slotEnum) :
            base(ActionLogType.ActionCard, turn)
        {
            CardId = cardId;
            SlotEnum = slotEnum;
        }
    }

    public class MoveActionLog : ActionLogBase
    {
        [JsonProperty]
        public readonly SlotEnum SlotEnum;
        [JsonProperty]
        public readonly int CardId;

        public MoveActionLog(int turn, int cardId, SlotEnum slotEnum) :
            base(ActionLogType.Move, turn)
        {
            CardId = cardId;
            SlotEnum = slotEnum;
        }
    }

    public class RecruitActionLog : ActionLogBase
    {
        [JsonProperty]
        public readonly SlotEnum SlotEnum;
        [JsonProperty]
        public readonly int CardId;

        public RecruitActionLog(int turn, int cardId, SlotEnum slotEnum) :
            base(ActionLogType.Recruit, turn)
        {
            CardId = cardId;
            SlotEnum = slotEnum;
        }
    }

    public class DiscardActionLog : ActionLogBase
    {
        [JsonProperty]
        public readonly int CardId;

        public DiscardActionLog(int turn, int cardId) :
            base(ActionLogType.Discard, turn)
        {
            CardId = cardId;
        }
    }

    public class AlloutAttackActionLog : ActionLogBase
    {
        [JsonProperty]
        public readonly List<int> CardIdList;
        /// <summary>
        /// Not readonly, unlike every other logged field, so the damage can still be changed after
        /// the entry is built.
        /// </summary>
        [JsonProperty]
        public int Damage;

        public AlloutAttackActionLog(int turn, int damage, List<int> cardIdList) :
            base(ActionLogType.AlloutAttack, turn)
        {
            // The list is stored as given, not copied, so later changes the caller makes to it
            // show up in the log.
            CardIdList = cardIdList;
            Damage = damage;
        }
    }

    public class KnockOutActionLog : ActionLogBase
    {
        [JsonProperty]
        public readonly int CardId;

        public KnockOutActionLog(int turn, int cardId) :
            base(ActionLogType.KnockOut, turn)
        {
            CardId = cardId;
        }
    }

    public class DefeatActionLog : ActionLogBase
    {
        [JsonProperty]
        public readonly int CardId;

        public DefeatActionLog(int turn, int cardId) :
            base(ActionLogType.Defeat, turn)
        {
            CardId = cardId;
        }
    }
}
