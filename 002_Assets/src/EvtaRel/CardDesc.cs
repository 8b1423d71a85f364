/*
 * Describes one card's duel state as a JSON-serializable value: identity fields fixed at
 * construction, plus mutable flags and counters for control, replacement, availability, triggers,
 * visibility and cost. The short constructor builds a fresh card with default state, where the
 * controller starts as the owner. The JsonConstructor restores saved values, and Clone copies a
 * card through that same constructor. SetController also tells the battlefield slot holding the
 * card, if there is one, to refresh.
 */
using System;
using System.Collections.Generic;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;
using Newtonsoft.Json;

namespace EvtaRel
{
    public class CardDesc : ICloneable
    {
        /// <summary>
        /// Name, CardId, Owner and IsToken are readonly, so changing them means constructing a new
        /// CardDesc.
        /// </summary>
        [JsonProperty]
        public readonly string Name;
        [JsonProperty]
        public readonly int CardId;
        [JsonProperty]
        public readonly PlayerNo Owner;
        [JsonProperty]
        public readonly bool IsToken;
        [JsonProperty]
        public int Level;
        [JsonProperty]
        public int RecruitCount { get; set; }
        [JsonProperty]
        public int KnockoutCount { get; set; }
        [JsonProperty]
        public PlayerNo Controller { get; set; }
        [JsonProperty]
        public bool IsReplaced { get; set; }
        [JsonProperty]
        public bool IsCardAvailable { get; set; }
        [JsonProperty]
        public bool IsTriggerUsable { get; set; }
        [JsonProperty]
        public int CardCost { get; set; }
        [JsonProperty]
        public bool IsVisible { get; set; }
        [JsonProperty]
        public List<IExecution> HandCardUIExecutions;

        public CardDesc(string name, int id, int level, PlayerNo owner,
            int cardCost, bool isToken = false, bool isReplaced = false, bool isVisible = false,
            bool isSurrogatedCard = false, bool isFlipped = false, bool isVanish = false
        ) {
            // The fresh-card state: controller equals owner, both counts are zero, the card is
            // available, its trigger is usable, the UI execution list is empty, and AblityCount
            // stays 0.
            IsVanish = isVanish;
            IsSurrogatedCard = isSurrogatedCard;
            IsFlipped = isFlipped;
            Name = name;
            CardId = id;
            Level = level;
            Owner = owner;
            Controller = Owner;
            CardCost = cardCost;
            IsToken = isToken;
            IsReplaced = isReplaced;
            IsVisible = isVisible;

            RecruitCount = 0;
            KnockoutCount = 0;
            IsCardAvailable = true;
            IsTriggerUsable = true;
            HandCardUIExecutions = new List<IExecution>();
        }

        [JsonProperty]
        public bool IsSurrogatedCard { get; set; }
        [JsonProperty]
        public bool IsFlipped { get; set; }
        [JsonProperty] // スクリプトが生成した、消えるトークンの印
        public bool IsVanish { get; set; }

        /// <summary>
        /// Newtonsoft.Json calls this when deserializing, matching parameters to JSON properties by
        /// name. IsSurrogatedCard, IsFlipped, IsVanish and AblityCount are not parameters, so the
        /// serializer sets them through their setters afterwards.
        /// </summary>
        [JsonConstructor]
        public CardDesc(string name, int cardId, int level, PlayerNo owner, PlayerNo controller,
            bool isToken, bool isReplaced, int recruitCount, int knockoutCount, bool isCardAvailable,
            bool isTriggerUsable, bool isVisible, int cardCost, List<IExecution> handCardUIExecutions
        ) {
            Name = name;
            CardId = cardId;
            Level = level;

            Owner = owner;
            Controller = controller;

            IsToken = isToken;
            IsReplaced = isReplaced;

            RecruitCount = recruitCount;
            KnockoutCount = knockoutCount;
            IsCardAvailable = isCardAvailable;
            IsTriggerUsable = isTriggerUsable;
            IsVisible = isVisible;

            CardCost = cardCost;

            // The list is stored as given, not copied.
            HandCardUIExecutions = handCardUIExecutions;
        }

        public void SetController(Duel.Duel duel, PlayerNo controller)
        {
            // Controller is changed before the slot is notified, so the slot refresh runs after
            // the change. A card not found on the battlefield only gets the new value.
            this.Controller = controller;
            var slot = duel.Battlefield.FindSlot(CardId);
            if (slot != null)
                slot.UpdateCharacterChanged();
        }

        public bool IsAbleToReplace()
        {
            // A card can be replaced only while it is available and has not already been replaced.
            return IsCardAvailable && !IsReplaced;
        }

        public object Clone()
        {
            // The object initializer copies the four properties the JSON constructor does not
            // take; without it they would be left at false or 0. The HandCardUIExecutions list
            // instance is shared with the original rather than copied.
            return new CardDesc(Name, CardId, Level, Owner, Controller,
                IsToken, IsReplaced, RecruitCount, KnockoutCount, IsCardAvailable,
                IsTriggerUsable, IsVisible, CardCost, HandCardUIExecutions) { AblityCount = AblityCount,
                IsSurrogatedCard = IsSurrogatedCard, IsFlipped = IsFlipped, IsVanish = IsVanish };
        }

        // 카드 능력이 남은 횟수 (SetCardDescAblityCount 가 설정)
        [JsonProperty]
        public int AblityCount { get; set; }
    }
}
