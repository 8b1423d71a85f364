/*
 * Carries the details of a played event card and of a triggered event card, each fixed at
 * construction and duplicated through Clone. UsedEventCardInfo holds only value-typed and nullable
 * fields, while UsedTriggerEventCardInfo also holds a target list and a mutable parameter
 * dictionary that Newtonsoft.Json fills through its marked constructor.
 */
using EvtaRel;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace EvtaRel.Duel
{
    /// <summary>使用したEVENT_CARD打情報</summary>
    public class UsedEventCardInfo : ICloneable
    {
        //カードを使用したプレイヤー
        public readonly PlayerNo playerNo;
        //カードを対象としたスロット
        public readonly SlotEnum? slotEnum;
        //カードを対象としたキャラクター
        public readonly int? targetCharacterId;
        //使用したカード
        public readonly int cardId;

        //バトルログに表示するか
        public readonly bool isShowBattleLog = true;
        public UsedEventCardInfo(PlayerNo playerNo, SlotEnum? slotEnum, int? targetCharacterId, int cardId, bool isShowBattleLog = true)
        {
            this.playerNo = playerNo;
            this.slotEnum = slotEnum;
            this.targetCharacterId = targetCharacterId;
            this.cardId = cardId;
            // isShowBattleLog defaults to true in both the field initializer and the constructor
            // parameter, so callers that omit it get a logged entry.
            this.isShowBattleLog = isShowBattleLog;
        }

        public object Clone()
        {
            return new UsedEventCardInfo(playerNo, slotEnum, targetCharacterId, cardId, isShowBattleLog);
        }
    }

    public class UsedTriggerEventCardInfo : ICloneable
    {
        public readonly int OriginalCardId;
        public readonly PlayerNo PlayerNo;
        public readonly List<TargetInfo> Targets;
        public readonly int CardId;
        public readonly int Order;
        public Dictionary<string, string> Parameters;

        [JsonConstructor]
        public UsedTriggerEventCardInfo(int originalCardId, PlayerNo playerNo, List<TargetInfo> targets, int cardId,
                                        int order, Dictionary<string, string> parameters = null)
        {
            OriginalCardId = originalCardId;
            PlayerNo = playerNo;
            Targets = targets;
            CardId = cardId;
            Order = order;
            Parameters = parameters;
        }

        public object Clone()
        {
            // Clone passes the same Targets list and Parameters dictionary references, so changes
            // to either collection show up in both the original and the copy.
            return new UsedTriggerEventCardInfo(OriginalCardId, PlayerNo, Targets, CardId, Order, Parameters);
        }

    }
}
