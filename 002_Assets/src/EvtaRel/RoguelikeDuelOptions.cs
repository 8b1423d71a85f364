/*
 * Setting bundles handed to a duel. BlitzChallengeDuelOptions carries numeric handicaps for both
 * sides, and RoguelikeDuelOptions carries a player's deck, zones, hand, HP, resources, turn
 * history and conditions. Both only copy constructor arguments into properties with internal
 * setters, so code outside the assembly can read them but not change them.
 */
using System.Collections.Generic;
using System.Linq;
using EvtaRel.Duel;

namespace EvtaRel
{
    public class BlitzChallengeDuelOptions
    {
        // 自分のリーダー残りHP割合(0-1)
        public float  MyLeaderHpRatio { get; internal set; }
        // 相手の初期リソース加算
        public int  OpponentResourceBonus { get; internal set; }
        // 相手の初期キャラHP・ATK加算
        public int  OpponentATKHPBonus { get; internal set; }
        // 相手のキャラカードの初期レベルアップ対象枚数
        public int OpponentCardUpgradeCount { get; internal set; }
        // 相手の初期レベルアップ数
        public int OpponentCardUpgradeAmount { get; internal set; }
        // 自分のアクションカードの初期不要コスト
        public int MyActionCardCost{ get; internal set; }
        

        public BlitzChallengeDuelOptions(
            float myLeaderHpRatio,
            int  opponentResourceBonus,
            int  opponentAtkHpBonus,
            int  opponentCardUpgradeCount,
            int  opponentCardUpgradeAmount,
            int myActionCardCost)
        {
            // Values are stored as given; nothing here checks that the HP ratio lies in 0-1 or
            // that the counts are non-negative.
            MyLeaderHpRatio = myLeaderHpRatio;
            OpponentResourceBonus = opponentResourceBonus;
            OpponentATKHPBonus = opponentAtkHpBonus;
            OpponentCardUpgradeCount = opponentCardUpgradeCount;
            OpponentCardUpgradeAmount = opponentCardUpgradeAmount;
            MyActionCardCost = myActionCardCost;
        }
    }
    public class RoguelikeDuelOptions
    {
        public int StageId { get; internal set; }

        public DeckInfo DeckInfo { get; internal set; }

        public Library Library { get; internal set; }
        public UsedZone UsedZone { get; internal set; }
        /// <summary>
        /// Holds card names only, not card objects; the constructor fills it from the hand.
        /// </summary>
        public List<string> Hand { get; internal set; }

        // Player Status
        public int? PlayerMaxHp { get; internal set; }
        public int? PlayerCurrentHp { get; internal set; }

        public int? PlayerCurrentResource { get; internal set; }

        // Battle History
        public int? InfinityTotalTurn { get; internal set; }
        public int? ResourceTurn { get; internal set; }

        public Dictionary<SlotEnum, int> FieldResource { get; internal set; }

        public List<PlayerCondition> PlayerConditions { get; internal set; }

        public RoguelikeDuelOptions(
            int stageId,
            Deck deck,
            Library library,
            UsedZone usedZone,
            Hand hand,
            int? playerMaxHp,
            int? playerCurrentHp,
            int? playerCurrentResource,
            int? infinityTotalTurn,
            int? resourceTurn,
            Dictionary<SlotEnum, int> fieldResource,
            List<PlayerCondition> playerConditions)
        {
            StageId = stageId;
            // Converts the deck into a DeckInfo under the fixed name "Me" instead of keeping the
            // Deck object.
            DeckInfo = Deck.DeckToDeckInfo("Me", deck);
            Library = library;
            UsedZone = usedZone;
            // Takes the card names into a new list at construction, so later changes to the Hand
            // object are not reflected here.
            Hand = hand.GetCardList().Select(x => x.Name).ToList();
            PlayerMaxHp = playerMaxHp;
            PlayerCurrentHp = playerCurrentHp;
            PlayerCurrentResource = playerCurrentResource;
            InfinityTotalTurn = infinityTotalTurn;
            ResourceTurn = resourceTurn;
            // The dictionary and condition list are stored by reference, so later changes the
            // caller makes to them show up here.
            FieldResource = fieldResource;
            PlayerConditions = playerConditions;
        }
    }
}
